-- Sample data to try the program: order ZK12345 (typed as ZK12345, stored as ZKPRO12345) in state 7 with two
-- operations, barcodes 001 and 002; order ZK99999 in state 5, which can't be loaded.
INSERT INTO VTbTECHORD (ID) VALUES (1);
INSERT INTO VTbOPERS (ID, VPrBarCode, VPrCode, VPrName) VALUES (11, '001', 'SVAR', 'Svařování');
INSERT INTO VTbOPERS (ID, VPrBarCode, VPrCode, VPrName) VALUES (12, '002', 'LAK', 'Lakování');
INSERT INTO VTbTECHORDpol (RefAg, VPrOpID) VALUES (1, 11);
INSERT INTO VTbTECHORDpol (RefAg, VPrOpID) VALUES (1, 12);
INSERT INTO VTbProdProc (ID, Cislo, VPrADName, RefVPrState, VPrTechOrdID, VPrSKzIDS) VALUES (1, 'ZKPRO12345', 'Rám stroje', 7, 1, 'V');
INSERT INTO VTbProdProc (ID, Cislo, VPrADName, RefVPrState, VPrTechOrdID, VPrSKzIDS) VALUES (2, 'ZKPRO99999', 'Kryt', 5, 1, 'V');
GO
