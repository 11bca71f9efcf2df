-- The library's tables and stored procedures. Load into an empty or existing database:
--   mariadb paytm < db/schema.sql
CREATE TABLE IF NOT EXISTS SysDefault (
    FKUserID BIGINT NOT NULL,
    SysDefKey VARCHAR(100) NOT NULL,
    SysDefValue VARCHAR(1000) NULL
);

CREATE TABLE IF NOT EXISTS APIResponse (
    ID BIGINT AUTO_INCREMENT PRIMARY KEY,
    APICode VARCHAR(50) NOT NULL,
    UniqueID VARCHAR(100) NOT NULL,
    Amount DECIMAL(18,6) NOT NULL,
    Response LONGTEXT NULL,
    PayType VARCHAR(50) NOT NULL,
    ReqTimeStamp VARCHAR(50) NULL,
    ResultStatus VARCHAR(50) NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //

-- A parameter hides a column of the same name, so the columns are named through the alias.
CREATE OR REPLACE PROCEDURE uspSysDefaultGet(IN FKUserID BIGINT)
BEGIN
    SELECT s.SysDefKey, s.SysDefValue FROM SysDefault s WHERE s.FKUserID = FKUserID;
END //

CREATE OR REPLACE PROCEDURE uspInsertAPIResponse(IN APICode VARCHAR(50), IN UniqueID VARCHAR(100),
    IN Amount DECIMAL(18,6), IN Response LONGTEXT, IN PayType VARCHAR(50), IN ReqTimeStamp VARCHAR(50),
    IN ResultStatus VARCHAR(50))
BEGIN
    INSERT INTO APIResponse (APICode, UniqueID, Amount, Response, PayType, ReqTimeStamp, ResultStatus)
    VALUES (APICode, UniqueID, Amount, Response, PayType, ReqTimeStamp, ResultStatus);
END //

DELIMITER ;
