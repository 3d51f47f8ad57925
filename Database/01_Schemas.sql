-- The maintenance module's schema; everything else lives in dbo.
CREATE SCHEMA ast
GO
