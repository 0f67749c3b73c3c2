/*
 * Holds the signed-in user's name, id and constant; the parameterless constructor sets all three
 * to empty strings.
 */
namespace VyrobniProcesy
{
    public class UserObject
    {
        public string UserName { get; private set; }

        public string Id { get; private set; }

        public string Const { get; set; }

        public UserObject(string user, string id,string pconst)
        {
            UserName = user;
            Id = id;
            Const = pconst;
        }

        public UserObject()
        {
            UserName = string.Empty;
            Id = string.Empty;
            Const = string.Empty;
        }
    }
}
