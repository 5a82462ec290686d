-- Schema of the template database IMS.mdb (a SQLite file read through the System.Data.OleDb
-- replacement). Rebuild it with:  rm -f IMS.mdb && sqlite3 IMS.mdb < IMS.sql
-- PartTable holds the 22 import fields in Import.ValidateField's order, then Picture.
CREATE TABLE PartTable (
	IDCode VARCHAR(32) NOT NULL PRIMARY KEY,
	AltPartNumber VARCHAR(32),
	AltPartNumber2 VARCHAR(64),
	PartName VARCHAR(32),
	LotNumber VARCHAR(32),
	DateEntered DATETIME,
	LastDateAccessed DATETIME,
	Threshold INT,
	LeadTime INT,
	Inventory INT,
	Location VARCHAR(32),
	UnitWeightPer1000 DOUBLE,
	TareWeight DOUBLE,
	StdBatchPackQty INT,
	Cost CURRENCY,
	Customer VARCHAR(64),
	Supplier VARCHAR(64),
	UserField1 VARCHAR(64),
	UserField2 VARCHAR(64),
	UserField3 VARCHAR(64),
	UserField4 VARCHAR(64),
	UserField5 VARCHAR(64),
	Picture OLEOBJECT
);

CREATE TABLE SerialPortTable (
	PortName VARCHAR(64) NOT NULL PRIMARY KEY,
	BaudRate INT,
	Parity VARCHAR(16),
	DataBits INT,
	StopBits VARCHAR(8),
	IndicatorType VARCHAR(32),
	State VARCHAR(16),
	AllowUpdate VARCHAR(3)
);

CREATE TABLE EthernetConnectionTable (
	IPAddress VARCHAR(64) NOT NULL PRIMARY KEY,
	Port INT,
	IndicatorType VARCHAR(32),
	State VARCHAR(16),
	AllowUpdate VARCHAR(3)
);

CREATE TABLE UserFieldLabelTable (
	ID INTEGER PRIMARY KEY,
	UserField1Label VARCHAR(64),
	UserField2Label VARCHAR(64),
	UserField3Label VARCHAR(64),
	UserField4Label VARCHAR(64),
	UserField5Label VARCHAR(64)
);

INSERT INTO UserFieldLabelTable VALUES (1, 'User Field 1', 'User Field 2', 'User Field 3', 'User Field 4', 'User Field 5');

-- The seven values TransactionTable.Add inserts, in order.
CREATE TABLE Transactions (
	Device VARCHAR(64),
	IDCode VARCHAR(32),
	PartName VARCHAR(64),
	Quantity INT,
	Action VARCHAR(1),
	GrossWeight DOUBLE,
	[Date] VARCHAR(32)
);
