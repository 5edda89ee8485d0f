-- Compound database schema: the tables and columns that CompoundDatabaseClassLibrary reads.
CREATE TABLE IonMode (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE CompoundType (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE Spectrum (ID INTEGER PRIMARY KEY, TokenisedSpectrumString TEXT NOT NULL);
CREATE TABLE Compound (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL, CAS TEXT);
-- IonExportMode: five comma-separated export counts, one for each acquisition slot, e.g. '1,1,0,0,0'.
CREATE TABLE Analyses (ID INTEGER PRIMARY KEY, IonExportMode TEXT NOT NULL);
CREATE TABLE AcquisitionDetails (
    ID INTEGER PRIMARY KEY,
    IonModeID INTEGER REFERENCES IonMode(ID),
    ParentMass REAL NOT NULL DEFAULT 0,
    ProductMass REAL NOT NULL DEFAULT 0);
-- The five acquisition slots of a quantitation's ions.
CREATE TABLE IonDetails (
    ID INTEGER PRIMARY KEY,
    SpectrumID INTEGER NOT NULL DEFAULT 0,
    AcquisitionDetails1 INTEGER NOT NULL DEFAULT 0,
    AcquisitionDetails2 INTEGER NOT NULL DEFAULT 0,
    AcquisitionDetails3 INTEGER NOT NULL DEFAULT 0,
    AcquisitionDetails4 INTEGER NOT NULL DEFAULT 0,
    AcquisitionDetails5 INTEGER NOT NULL DEFAULT 0);
-- A compound's quantitation in an analysis; reference and internal standard columns hold
-- QuantitationDetails IDs (0 for none), QuanIonDetails1ID to 5ID the target ions by slot.
CREATE TABLE QuantitationDetails (
    ID INTEGER PRIMARY KEY,
    AnalysisID INTEGER NOT NULL REFERENCES Analyses(ID),
    MethodID INTEGER NOT NULL DEFAULT 0,
    CompoundID INTEGER NOT NULL REFERENCES Compound(ID),
    RT REAL NOT NULL DEFAULT 0,
    MassWindow REAL NOT NULL DEFAULT 0,
    UseRRT INTEGER NOT NULL DEFAULT 0,
    IonDetailsID INTEGER NOT NULL DEFAULT 0,
    CompoundTypeID INTEGER NOT NULL DEFAULT 0,
    RRTRefID INTEGER NOT NULL DEFAULT 0,
    CalRefID INTEGER NOT NULL DEFAULT 0,
    IS1ID INTEGER NOT NULL DEFAULT 0,
    IS2ID INTEGER NOT NULL DEFAULT 0,
    IS3ID INTEGER NOT NULL DEFAULT 0,
    IS4ID INTEGER NOT NULL DEFAULT 0,
    IS5ID INTEGER NOT NULL DEFAULT 0,
    IS6ID INTEGER NOT NULL DEFAULT 0,
    QuanIonDetails1ID INTEGER NOT NULL DEFAULT 0,
    QuanIonDetails2ID INTEGER NOT NULL DEFAULT 0,
    QuanIonDetails3ID INTEGER NOT NULL DEFAULT 0,
    QuanIonDetails4ID INTEGER NOT NULL DEFAULT 0,
    QuanIonDetails5ID INTEGER NOT NULL DEFAULT 0);
-- One ion of a quantitation: the quan ion (Main = 1) or a target ion.
CREATE TABLE QuanIonDetails (
    ID INTEGER PRIMARY KEY,
    QuantitationDetailsID INTEGER NOT NULL REFERENCES QuantitationDetails(ID),
    AcquisitionDetailsID INTEGER NOT NULL REFERENCES AcquisitionDetails(ID),
    Main INTEGER NOT NULL DEFAULT 0,
    Ratio REAL NOT NULL DEFAULT 1,
    Sum INTEGER NOT NULL DEFAULT 0);
