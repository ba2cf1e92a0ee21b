-- Schema of the off-line station's database (SQL Server): one table per model of
-- RALDATIA_SmartM.DbModels.Models, its columns the model's mapped properties.
-- Qdata holds the tblRec* tables, BaseDb tblAFOList, Manu_Shift and tblSortNr, OrderDb tblWipData.
-- Offset is reserved in PostgreSQL: the stand-in's loader and the services quote it there ("Offset").

CREATE TABLE tblRecObjects (
    ObjectID INT IDENTITY(1,1) PRIMARY KEY,
    EngineNumber NVARCHAR(50),
    EndEngineNumber NVARCHAR(50),
    SortNr NVARCHAR(20),
    OrderNumber NVARCHAR(50),
    ScheduleType INT,
    OperationType INT,
    IsEngineMark INT,
    ShiftId INT,
    ReworkTimes INT,
    WorkDoneOK BIT,
    IsHotTest INT,
    DataSource INT,
    TLCheck NVARCHAR(10),
    AllDMC NVARCHAR(10),
    MiddleBarcode NVARCHAR(100),
    LongBarcode NVARCHAR(100),
    LoadingTimestamp DATETIME,
    UnLoadingTimestamp DATETIME,
    Remark NVARCHAR(500)
);

CREATE TABLE tblRecUnitData (
    ObjectID INT,
    PalletOccupied BIT,
    BatchNr INT,
    BatchSize INT,
    BatchCounter INT,
    MainBearing1 NVARCHAR(50),
    MainBearing2 NVARCHAR(50),
    RotationServo INT,
    InfoText NVARCHAR(200),
    StackPointerDMCData INT,
    StackPointerNAData INT,
    StackPointerQData INT,
    PalletNr INT,
    PalletType NVARCHAR(50),
    CamCylinder1 NVARCHAR(50),
    CamCylinder2 NVARCHAR(50),
    CamCylinder3 NVARCHAR(50),
    CamCylinder4 NVARCHAR(50),
    IntakeSensorWheel NVARCHAR(50),
    ExhaustSensorWheel NVARCHAR(50),
    CrankShaftSensor NVARCHAR(50)
);

CREATE TABLE tblRecDMCData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    ScanCounter INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    DMCResult NVARCHAR(200)
);

CREATE TABLE tblRecDMCTargetData (
    ObjectID INT,
    Offset INT,
    StdValue NVARCHAR(150),
    StdValueLen INT,
    Alt1Value NVARCHAR(150),
    Alt1ValueLen INT,
    Alt2Value NVARCHAR(150),
    Alt2valueLen INT
);

CREATE TABLE tblRecSpecDataWorkJob (
    ObjectID INT,
    AfoId INT,
    JobNo INT,
    Offset INT,
    Program INT,
    TextIdentifier INT,
    OperationType INT,
    Socket1 BIT,
    Socket2 BIT,
    Socket3 BIT,
    Socket4 BIT,
    NumIterations INT,
    DataStorage BIT,
    ExtSensor BIT,
    RlsButton BIT,
    CheckJob INT,
    CheckStation INT
);

CREATE TABLE tblRecAfoStatusData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    OperatorID NVARCHAR(50),
    CycleTime INT,
    CompletedTime DATETIME,
    OK BIT,
    NOK BIT,
    OKset BIT,
    NOKset BIT
);

CREATE TABLE tblRecJobStatusData (
    ObjectID INT,
    AfoId INT,
    JobNo INT,
    Offset INT,
    OK BIT,
    NOK BIT,
    OKset BIT,
    NOKset BIT
);

CREATE TABLE tblRecScrewDriverResultData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    Channel INT,
    Location INT,
    QualityCode INT,
    TorqueActual REAL,
    TorqueMax REAL,
    TorqueMin REAL,
    AngleActual INT,
    AngleMax INT,
    AngleMin INT
);

CREATE TABLE tblRecLeakTestData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    Channel INT,
    RateActual REAL,
    RateMax REAL,
    RateMin REAL,
    TestPressure REAL
);

CREATE TABLE tblRecPressingData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    Channel INT,
    PressActual REAL,
    PressMax REAL,
    PressMin REAL
);

CREATE TABLE tblRecOilData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    OilActual REAL,
    OilMax REAL,
    OilMin DECIMAL(18,4),
    OilDate DATETIME
);

CREATE TABLE tblRecFrictionTestData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    Channel INT,
    TorqueBreakaway INT,
    AngleFinal INT,
    TorqueMin INT,
    TorqueActual INT,
    TorqueMax INT
);

CREATE TABLE tblRecDisplaceData (
    ObjectID INT,
    AfoId INT,
    Offset INT,
    JobNo INT,
    TextIdentifier INT,
    OperationType INT,
    RepairTimesInStation INT,
    RepairTimesInRepairCenter INT,
    Count INT,
    DisplaceActual REAL,
    DisplaceMin REAL,
    DisplaceMax REAL
);

CREATE TABLE tblAFOList (
    AFOID INT PRIMARY KEY,
    AFOType NVARCHAR(10),
    AFOStation NVARCHAR(50)
);

CREATE TABLE Manu_Shift (
    ShiftId INT PRIMARY KEY,
    StartTime NVARCHAR(10),
    EndTime NVARCHAR(10)
);

CREATE TABLE tblSortNr (
    SortNr NVARCHAR(20) PRIMARY KEY,
    SortNrGroup INT
);

CREATE TABLE tblWipData (
    EngineNumber NVARCHAR(50)
);
