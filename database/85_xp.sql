-- 006 priviVel, the conversion from an installation's earlier 2work XP database (XpImportDossiers,
-- ConvertKantons, XpAddMissingBankAccounts): the tables of this installation that it fills, and the XP
-- database itself as another database is here: a schema of its name, "xp" (the ini's "xpdatabase=xp";
-- PostgreSQLConnector: xp.dbo.dossier is xp.dossier), with the XP tables and columns the methods read.
-- Columns as the code reads and writes them (safe to load again).

-- ===== this installation: a dossier's phase log, assignments, handlers, data and relations =====
alter table dodata add column if not exists dosid int;
alter table a8veld add column if not exists tiepeid int;
alter table a9faseringen add column if not exists wasgrafisch varchar(50);
create table if not exists a9onderwerp (onderwerpid int primary key);
alter table a9onderwerp add column if not exists onderwerp varchar(100);
alter table a9onderwerp add column if not exists modelid int default 0;
-- the phases of a subject (the phase log's query reads them so)
create or replace view a9fasering as select faseringid, faseid, fase, onderwerpid from a9faseringen;
create table if not exists dofaselog (faselogid serial primary key, faseringid int, dossierid int, datum timestamp);
create table if not exists dotoewijzing (toewijzingid serial primary key, toewijsid int, relatieid int, dossierid int,
  geldigvanaf timestamp, geldigtot timestamp, vandaag int default 0);
create table if not exists dobehandelaar (dobehandelaarid serial primary key, behandelaarid int, dossierid int, gebruikerid int,
  geldigvanaf timestamp, geldigtot timestamp, alles int default 0, financien int default 0, zorg int default 0, pgb int default 0,
  schulden int default 0, overige int default 0, vandaag int default 0, dossierrolid int);
-- a dossier's relations and roles, and its grid rows, with the columns the XP import copies
do $$ declare c text; begin
  foreach c in array array['dosid int', 'rolmodel varchar(200)', 'volgnummer int', 'naam varchar(200)', 'werkzaamid int',
    'toelichting text', 'geldigvan timestamp', 'geldigtot timestamp', 'adresid int', 'emailid int', 'faxid int', 'datum timestamp'] loop
    execute 'alter table dobetrokken add column if not exists ' || c;
  end loop;
  for i in 1..9 loop
    execute pg_catalog.format('alter table dogrid add column if not exists t%s varchar(400); alter table dogrid add column if not exists l%s int', i, i);
    if i <= 5 then execute pg_catalog.format('alter table dogrid add column if not exists m%s text', i); end if;
    if i <= 7 then execute pg_catalog.format('alter table dogrid add column if not exists d%s timestamp', i); end if;
  end loop;
end $$;
alter table rlatie add column if not exists officielenaamkort varchar(100);
alter table rlatie add column if not exists relatiekort varchar(100);
alter table rlorganisatie add column if not exists rechtsvormid int default 0;
alter table rlorganisatie add column if not exists grootteid int default 0;
alter table rlbankrekening add column if not exists subcode varchar(20) default '';
alter table rlbankrekening add column if not exists bankcontractid int default 0;
alter table rlbankrekening add column if not exists statusid int default 0;
alter table rlbankrekening add column if not exists bankgebruikid int;
create table if not exists rlbankrekeninggebruik (bankgebruikid serial primary key, bankrekeningid int, relatieid int,
  naamstelling varchar(200), rekening varchar(100), vandaag int default 0, soortid int default 0);

-- ===== the XP database =====
create schema if not exists xp;
create table if not exists xp.dossier (dossierid int primary key, referentie varchar(100), onderwerpid int, klantid int default 0,
  beheerder__kh1 varchar(100), beheerderid int default 0, beheerder2id int default 0, ondersteuningid int default 0,
  administratieid int default 1, faseid int);
create table if not exists xp.infase (faseid int primary key, grafisch varchar(50));
-- a dossier's data per line (its fields' columns are the XP a8veld's veld) and its dates
create table if not exists xp.dodata (dosid serial primary key, dossierid int, regel int default 1,
  t1 varchar(400), t2 varchar(400), l1 int, l2 int, d1 timestamp, m1 text);
create table if not exists xp.dodatums (dossierid int primary key, aangemaakt__kl1 timestamp, startnbspuitvoering__kt1 timestamp,
  afgesloten__kl1 timestamp);
-- the models: their fields (inmodel) per model group, the groups of a subject, the fields
create table if not exists xp.inmodel (modelid int primary key, modelgroepid int, parentmodelid int default 0, veldid int,
  naam varchar(200), rubriekid int default 0, regel int default 1);
create table if not exists xp.inmodelonderwerp (modelgroepid int, onderwerpid int);
create table if not exists xp.a8veld (veldid int primary key, veld varchar(100), rubriekid int);
create table if not exists xp.dobetrokken (rolid int primary key, dossierid int, dosid int, modelid int, rolmodel varchar(200),
  volgnummer int, naam varchar(200), relatieid int, werkzaamid int, toelichting text, geldigvan timestamp, geldigtot timestamp,
  adresid int, emailid int, faxid int, gebruikerid int, datum timestamp, vandaag int default 0);
create table if not exists xp.dogrid (dogid int primary key, regel int, dossierid int, gridid int);
do $$ begin
  for i in 1..9 loop
    execute pg_catalog.format('alter table xp.dogrid add column if not exists t%s varchar(400); alter table xp.dogrid add column if not exists l%s int', i, i);
    if i <= 5 then execute pg_catalog.format('alter table xp.dogrid add column if not exists m%s text', i); end if;
    if i <= 7 then execute pg_catalog.format('alter table xp.dogrid add column if not exists d%s timestamp', i); end if;
  end loop;
end $$;
-- the court locations, and the obligations with the accounts they are paid to
create table if not exists xp.rlxkanton (kantonid int primary key, kanton varchar(100));
create table if not exists xp.adverplichting (verplichtingid int primary key, bankrekening varchar(34), naam varchar(200),
  naamstelling varchar(200), relatieid int default 0);
