/*
 * Builds an on-screen keyboard of buttons from four rows of characters and raises KeyPressed with
 * the character of the button clicked. Each button is named "key" plus its character, which is how
 * the tests click them. The '-' key shows an arrow but still sends '-'.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VyrobniProcesy
{
    /// <summary>
    /// The on-screen keyboard: a button a key; its '-' key is the one that Operace takes as backspace.
    /// </summary>
    public class Keyboard : UserControl
    {
        private static readonly string[] ROWS = { "1234567890-", "QWERTYUIOP", "ASDFGHJKL", "ZXCVBNM" };

        public event KeyPressEventHandler KeyPressed;

        public Keyboard()
        {
            for (int row = 0; row < ROWS.Length; row++)
            {
                for (int col = 0; col < ROWS[row].Length; col++)
                {
                    char key = ROWS[row][col];
                    Button button = new Button();
                    button.Name = "key" + key;
                    button.Text = key == '-' ? "←" : key.ToString();
                    button.Font = new Font("Tahoma", 16F, FontStyle.Bold);
                    // Each row shifts 20 pixels right and 42 down, with keys 51 apart. For
                    // example, 'Q' (row 1, col 0) sits at (20, 42), and '-' (row 0, col 10) sits
                    // at (510, 0), so its right edge of 558 fits the width of 562.
                    button.Bounds = new Rectangle(row * 20 + col * 51, row * 42, 48, 40);
                    // key is declared inside the loop, so each lambda keeps its own character.
                    button.Click += (sender, e) => OnKeyPressed(key);
                    Controls.Add(button);
                }
            }
            Size = new Size(562, 167);
        }

        private void OnKeyPressed(char key)
        {
            // With no handler attached, a click does nothing.
            if (KeyPressed != null)
            {
                KeyPressed(this, new KeyPressEventArgs(key));
            }
        }
    }
}
