-- Replacement for the 2look database (2look's own SQL Server database can't be had here), loaded by
-- database/start.sh into its own database after 00_functions.sql: the tables and columns that 009's
-- ToLookSynchronisation reads and writes, in the form without encryption that the code supports
-- (referentie varchar, no master key: encryptStyle 1, or <env>.DontEncrypt), so none of the
-- OPEN SYMMETRIC KEY statements of the encrypted form are needed. The 2look website reads these rows.

-- the office (bewindvoerderid: its zworkid) per administration, as the connection test registers it
create table if not exists bewindvoerder (bewindvoerderid int, administratieid int, naam varchar(200),
  stijlblad varchar(400), logo varchar(400), mededeling text, laatstesync timestamp);
-- a client's dossier, its 2look login (meekijker, lookerid 0: the client himself) and its tabs
-- (volgnummer: the kind of tab; subid its report or bank account; pagina a month or a balance)
create table if not exists dossier (bewindvoerderid int, administratieid int, relatieid int, dossierid int,
  referentie varchar(400), mgcommunicatieid int, bijgewerkt timestamp, controle int default 0);
create table if not exists meekijker (bewindvoerderid int, administratieid int, relatieid int, lookerid int default 0,
  aanmeldnaam varchar(200), wachtwoord varchar(200), pincode varchar(200), pogingen int default 0,
  lastlogin timestamp, controle int default 0);
create table if not exists tabblad (bewindvoerderid int, administratieid int, relatieid int, dossierid int,
  volgnummer int, tabblad varchar(200), inhoud text, mglookid int, subid int, pagina int, controle int default 0,
  syncdate timestamp, l1 int default 0);
-- payments a client asks for on the website (status 'verzonden'); the sync turns them into obligations
-- (verplichtingid) and writes their status back
create table if not exists betaling (betaalid varchar(100), bewindvoerderid int, administratieid int, relatieid int,
  dossierid int, oormerkid int default 0, oormerk varchar(100), datum timestamp, bedrag bigint, rekeningnr varchar(100),
  naam varchar(200), betaalkenmerk varchar(200), betaalomschrijving varchar(400), status varchar(50), toelichting text,
  verplichtingid int default 0, aangemaakt timestamp default now(), door varchar(200), gepind varchar(200),
  controle int default 0);
-- notices of the website: the sync only empties them
create table if not exists melding (meldingid serial primary key);

-- the connection test asks whether the database's master key is encrypted by the server: PostgreSQL has none
create schema if not exists sys;
create or replace view sys.databases as
  select datname::varchar(128) as name, false as is_master_key_encrypted_by_server from pg_database;
-- passwords and pin codes are hashed unless <env>.DontEncrypt
create extension if not exists pgcrypto;
create or replace function hashbytes(text, text) returns bytea
  language sql immutable as 'select digest($2, lower($1))';
