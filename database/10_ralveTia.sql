-- 004 ralveTia (SqlBase): the tables SqlBase itself reads and writes. Other parts add the columns
-- they need with "alter table ... add column if not exists".

-- query and error log (IsLogging)
create table if not exists udquerylog (
  querylogid serial primary key,
  gebruikerid int,
  moment timestamp,
  formulier varchar(100),
  positie varchar(200),
  sqlquery text,
  fout text
);

-- database version (DBVersion)
create table if not exists a2database (databaseversie varchar(50));
alter table a2database add column if not exists databaseversie varchar(50);

-- table definitions and key counters (GetPrimaryKey, UpdatePrimKeyTable, UpdateRecord)
create table if not exists a8tabel (tabelid int primary key, tabel varchar(100), laatste int default 0);
alter table a8tabel add column if not exists tabel varchar(100);
alter table a8tabel add column if not exists laatste int default 0;
create table if not exists a8teller (tabelid int primary key, laatste int default 0);
create table if not exists a8veld (veldid serial primary key, tabelid int, veldnaam varchar(100));
alter table a8veld add column if not exists tabelid int;
alter table a8veld add column if not exists veldnaam varchar(100);

-- index and view definitions (GetCreateIndexStatements, GetViewDependancies)
create table if not exists a8index (
  indexid int primary key, tabelid int, indexnummer int, uniek int default 0, geclusterd int default 0, velden varchar(400)
);
create table if not exists a8view (viewid int primary key, serie int, naam varchar(100), sqlserver text, "database" varchar(20));
alter table a8view add column if not exists serie int;
alter table a8view add column if not exists naam varchar(100);
alter table a8view add column if not exists sqlserver text;
alter table a8view add column if not exists "database" varchar(20);
