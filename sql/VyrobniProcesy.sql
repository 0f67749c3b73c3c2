-- VyrobniProcesy: the tables, views and procedures that the program's SQL names.
CREATE TABLE VTbProdProc (ID INT PRIMARY KEY, Cislo NVARCHAR(50), VPrADName NVARCHAR(200), RefVPrState INT, VPrTechOrdID INT, VPrSKzIDS NVARCHAR(10));
GO
CREATE TABLE VTbTECHORD (ID INT PRIMARY KEY);
GO
CREATE TABLE VTbTECHORDpol (RefAg INT, VPrOpID INT);
GO
CREATE TABLE VTbOPERS (ID INT PRIMARY KEY, VPrBarCode NVARCHAR(50), VPrCode NVARCHAR(50), VPrName NVARCHAR(200));
GO
CREATE TABLE VTbProdProcpol (ID INT IDENTITY(1,1) PRIMARY KEY, RefAg INT, RefVPrWorker INT, VPrOperationId INT, VPrOperationCode NVARCHAR(50),
    VPrOperationName NVARCHAR(200), VPrStartDate DATETIME, VPrStartTime NVARCHAR(10), RefVPrResult INT, OrderFld INT, VPrResultText NVARCHAR(100),
    VPrFinishDate DATETIME, VPrFinishTime NVARCHAR(10));
GO
CREATE TABLE sVPUL (ID INT PRIMARY KEY, IDS NVARCHAR(50));
GO
CREATE TABLE sVPULpol (RefAg INT, ConstID INT, SText NVARCHAR(100));
GO
CREATE VIEW VTbProdProcView AS SELECT ID AS vID, Cislo AS vCislo, VPrADName AS vVPrADName, RefVPrState AS vRefVPrState, VPrTechOrdID AS vVPrTechOrdID, VPrSKzIDS AS vVPrSKzIDS FROM VTbProdProc;
GO
CREATE VIEW VTbTECHORDView AS SELECT ID AS vID FROM VTbTECHORD;
GO
CREATE VIEW VTbTECHORDpolView AS SELECT RefAg AS vRefAg, VPrOpID AS vVPrOpID FROM VTbTECHORDpol;
GO
CREATE VIEW VTbOPERSView AS SELECT ID AS vID, VPrBarCode AS vVPrBarCode, VPrCode AS vVPrCode, VPrName AS vVPrName FROM VTbOPERS;
GO
CREATE VIEW VTbProdProcpolView AS SELECT ID AS vID, RefAg AS vRefAg, RefVPrWorker AS vRefVPrWorker, VPrOperationId AS vVPrOperationId,
    VPrOperationCode AS vVPrOperationCode, VPrOperationName AS vVPrOperationName, VPrStartDate AS vVPrStartDate, VPrStartTime AS vVPrStartTime,
    RefVPrResult AS vRefVPrResult, OrderFld AS vOrderFld, VPrResultText AS vVPrResultText, VPrFinishDate AS vVPrFinishDate, VPrFinishTime AS vVPrFinishTime
    FROM VTbProdProcpol;
GO
CREATE PROCEDURE PROC_Update @cmd NVARCHAR(MAX) AS EXEC(@cmd);
GO
CREATE PROCEDURE PROC_Insert @cmd NVARCHAR(MAX) AS EXEC(@cmd);
GO
-- The result list: its ConstID is the result code that a finished operation gets.
INSERT INTO sVPUL (ID, IDS) VALUES (1, 'OperKonec');
INSERT INTO sVPULpol (RefAg, ConstID, SText) VALUES (1, 20, 'Ukončeno');
INSERT INTO sVPULpol (RefAg, ConstID, SText) VALUES (1, 10, 'Přerušeno');
INSERT INTO sVPULpol (RefAg, ConstID, SText) VALUES (1, 5, 'Neplánovaně přerušeno');
GO
