-- The zalviTor desktop (desktop/zalvitor.exe): an installation's database carries its zalviTor id
-- (a1database.zworkid, from which Initialization derives the system password; it is no licence key).
update a1database set zworkid = 4711 where databaseid = 1 and coalesce(zworkid, 0) = 0;

-- the holidays (feestdagen) that are no working day (vrij) or no payment day (geenbetaalverkeer)
create table if not exists a5kalender (kalenderid serial primary key, feestdag date, vrij int default 0, geenbetaalverkeer int default 0);

-- the users as the session lists them (VelraVexSession.ReloadUsers)
drop view if exists ilgebruikers;
create view ilgebruikers as select * from ilgebruiker;

-- the ribbon: per item its menu and group, the command it runs (kommando), where it shows (portal,
-- separate window) and for whom (control level, the actions as a list of ids)
create table if not exists isribbon (ribbonid serial primary key);
alter table isribbon add column if not exists menuid int default 0;
alter table isribbon add column if not exists groepid int default 0;
alter table isribbon add column if not exists menu varchar(100);
alter table isribbon add column if not exists groep varchar(100);
alter table isribbon add column if not exists item varchar(100);
alter table isribbon add column if not exists kommando text;
alter table isribbon add column if not exists uitleg text;
alter table isribbon add column if not exists menubeheernivo int default 0;
alter table isribbon add column if not exists menutonenbij varchar(100);
alter table isribbon add column if not exists menuis2show int default 0;
alter table isribbon add column if not exists menubij2work int default 0;
alter table isribbon add column if not exists menuapart int default 1;
alter table isribbon add column if not exists menuportal int default 1;
alter table isribbon add column if not exists viewer varchar(100);
alter table isribbon add column if not exists groeptonenbij varchar(100);
alter table isribbon add column if not exists groepbeheernivo int default 0;
alter table isribbon add column if not exists groepis2show int default 0;
alter table isribbon add column if not exists groepbij2work int default 0;
alter table isribbon add column if not exists groepapart int default 1;
alter table isribbon add column if not exists groepportal int default 1;
alter table isribbon add column if not exists groephandelingids varchar(200) default '0';
alter table isribbon add column if not exists itemis2show int default 0;
alter table isribbon add column if not exists itembij2work int default 0;
alter table isribbon add column if not exists itemhandelingids varchar(200) default '0';
alter table isribbon add column if not exists itembeheernivo int default 0;
alter table isribbon add column if not exists itemtonenals text;
alter table isribbon add column if not exists itemgrijsals text;
drop view if exists isribbons;
create view isribbons as select * from isribbon;

-- The licence database (Initialization's "ontwikkeling", on SQL Server another database of the
-- server) is this one: its schema of that name (PostgreSQLConnector: ontwikkeling.dbo.name is
-- ontwikkeling.name) shows the registrations of logins, workplaces and sessions kept here.
create schema if not exists ontwikkeling;
do $$ declare t text; begin
  foreach t in array array['ilaangemeld', 'newerkplek', 'uduserlog'] loop
    execute pg_catalog.format('drop view if exists ontwikkeling.%I; create view ontwikkeling.%I as select * from public.%I', t, t, t);
  end loop;
end $$;

-- ===== 006's tool methods as the layout's buttons run them (EraseDmBestand, EraseCompleteArchive, the
-- kenmerken methods, InvoiceAsHtml, Import2workDocs, ComDifferences, the mind map, mergeevalmethods,
-- VoorpaginaLinks) and the session's service definitions (setpending, execservices) =====
-- the rows of a stored file and the document links that the archive's erasure clears
alter table dmocr add column if not exists bestandid int;
create table if not exists dmbericht (berichtid int primary key, bestandid int);
create table if not exists dmroluitgaand (brolid int primary key, bestandid int);
create table if not exists dmrolinkomend (bestandid int);
create table if not exists dmstapel (stapelid int primary key);
create table if not exists dmleeslijst (docid int);
create table if not exists tkactiedocument (docid int);
create table if not exists tkmededeling (docid int);
create table if not exists adbankafschrift (afschriftid int primary key);
alter table adbankafschrift add column if not exists docid int;
alter table adprognose add column if not exists docid int;
alter table rlzaak add column if not exists docid int;
alter table adverplichting add column if not exists docid int;
-- kenmerken: the sources (inkenmerkbron) per model (a9model) that give a dossier its kenmerken (dozkenmerk);
-- the view klantkenmerken over the dossiers in progress, as MakeDossierKenmerkenView makes it (a8view 811);
-- the checklist steps (tkchecklist, the design's inprocesstap) filled from it; a view's columns (a8viewveld)
create table if not exists a9model (modelid int primary key);
alter table a9model add column if not exists model varchar(100);
alter table a9model add column if not exists groepid int default 0;
create table if not exists inkenmerkbron (kenmerkbronid int primary key);
alter table inkenmerkbron add column if not exists modelid int default -1;
alter table inkenmerkbron add column if not exists als text;
alter table inkenmerkbron add column if not exists bron text;
alter table inkenmerkbron add column if not exists vormid int default 0;
alter table inkenmerkbron add column if not exists prefix varchar(50);
alter table inkenmerkbron add column if not exists alsleeg varchar(100);
alter table inkenmerkbron add column if not exists ocrprioriteitid int;
alter table dozkenmerk add column if not exists bronid int;
alter table dozkenmerk add column if not exists onderwerpid int;
alter table dozkenmerk add column if not exists modelid int;
alter table dozkenmerk add column if not exists ocrprioriteitid int;
create or replace view dossiersonderhanden as
  select d.dossierid, d.dossier, d.onderwerpid, d.faseringid, f.modelid, coalesce(f.groepid, 0) as groepid
  from dossier d left join a9faseringen f on f.faseringid = d.faseringid;
drop view if exists klantkenmerken;
create view klantkenmerken as select d.dossierid from dossiersonderhanden d where d.groepid = 10;
create table if not exists inprocesstap (processtapid int primary key);
alter table inprocesstap add column if not exists rubriekid int default 0;
alter table inprocesstap add column if not exists kennisvariabele varchar(100) default '';
alter table inprocesstap add column if not exists onderhandenvariabele varchar(100) default '';
alter table inprocesstap add column if not exists onderhandenrubriekid int default 0;
-- a step of kind appointment (afspraaksoort-<kind>): the client's latest appointment of the design's kind, its date and state
create table if not exists inafspraaksoort (soortid int primary key);
alter table inafspraaksoort add column if not exists soortafspraak varchar(100);
alter table tkafspraak add column if not exists soortafspraakid int default 0;
alter table tkafspraak add column if not exists toestandid int default 0;
-- a court's sitting that KEI announces (CreateCourtMessage): its letter, end, length, place and subject, in the dossier's agenda; kind 13 of the design
alter table tkafspraak add column if not exists berichtid int default 0;
alter table tkafspraak add column if not exists einddatum timestamp;
alter table tkafspraak add column if not exists duur int default 0;
alter table tkafspraak add column if not exists locatie varchar(400);
alter table tkafspraak add column if not exists onderwerpid int default 0;
alter table tkagenda add column if not exists volgnummer int default 0;
alter table tkagenda add column if not exists actieid int default 0;
insert into inafspraaksoort (soortid, soortafspraak) values (13, 'Zitting') on conflict do nothing;
create table if not exists tkchecklist (checklistid serial primary key);
alter table tkchecklist add column if not exists checklistvanid int;
alter table tkchecklist add column if not exists processtapid int;
alter table tkchecklist add column if not exists listid int;
alter table tkchecklist add column if not exists resultaat varchar(200) default '';
alter table tkchecklist add column if not exists voortgangsmelding varchar(200);
alter table tkchecklist add column if not exists statusid int default 0;
create table if not exists a8viewveld (viewveldid serial primary key);
alter table a8viewveld add column if not exists viewid int;
alter table a8viewveld add column if not exists kolomnaam varchar(128);
alter table a8viewveld add column if not exists veldid int default 0;
alter table a8viewveld add column if not exists definitie text;
-- an invoice: its obligation (adverplichting) with its lines (addeclaratieregel), the company (ilbedrijven)
-- (an amount as the invoice reads it, with its cents)
alter table adverplichting alter column bedrag type decimal(19, 2);
alter table adverplichting add column if not exists relatie varchar(200);
alter table adverplichting add column if not exists terattentievan varchar(200);
alter table adverplichting add column if not exists kenmerk varchar(100);
alter table dogrid add column if not exists t1 varchar(100);
alter table dogrid add column if not exists t2 varchar(100);
alter table dogrid add column if not exists t3 varchar(100);
create table if not exists addeclaratieregel (regelid serial primary key);
alter table addeclaratieregel add column if not exists verplichtingid int;
alter table addeclaratieregel add column if not exists volgnummer int;
alter table addeclaratieregel add column if not exists sommeren varchar(10) default '';
alter table addeclaratieregel add column if not exists tekst text;
alter table addeclaratieregel add column if not exists datum timestamp;
alter table addeclaratieregel add column if not exists tal int;
alter table addeclaratieregel add column if not exists eenheid varchar(50);
alter table addeclaratieregel add column if not exists tarief decimal(19, 2);
alter table addeclaratieregel add column if not exists bedrag decimal(19, 2);
alter table ilbedrijven add column if not exists relatieid int;
alter table ilbedrijven add column if not exists relatie varchar(200);
alter table ilbedrijven add column if not exists officielenaam varchar(200);
alter table ilbedrijven add column if not exists plaats varchar(100);
alter table ilbedrijven add column if not exists rekeningnummer varchar(34);
alter table ilbedrijven add column if not exists naamstelling varchar(200);
-- Import2workDocs: the folders of files to link, the rows they belong to (selectsql: id, referentie, datum, relatie)
create table if not exists a7bestandlocatie (bestandlocatieid serial primary key);
alter table a7bestandlocatie add column if not exists locatie varchar(400);
alter table a7bestandlocatie add column if not exists selectsql text;
alter table a7bestandlocatie add column if not exists updatesql text;
alter table a7bestandlocatie add column if not exists dossierid int;
alter table a7bestandlocatie add column if not exists dmsoortid int;
-- ComDifferences, comCompare: two statements (voor, na) compared, the result's state
create table if not exists a2comvergelijk (vergelijkid int primary key);
alter table a2comvergelijk add column if not exists voor text;
alter table a2comvergelijk add column if not exists na text;
alter table a2comvergelijk add column if not exists resultaat int default 0;
-- the mind map: keywords (trefwoord) and their associations, of a kind (a4combo 'trefwoordsoort')
create table if not exists a5trefwoord (trefwoordid serial primary key);
alter table a5trefwoord add column if not exists trefwoord varchar(200);
alter table a5trefwoord add column if not exists associatie varchar(200);
alter table a5trefwoord add column if not exists soortid int default 0;
alter table a5trefwoord add column if not exists omdat text;
alter table a5trefwoord add column if not exists gewicht int default 0;
-- mergeevalmethods: the catalogue of eval methods and their parameters
create table if not exists a7methode (methodeid serial primary key);
alter table a7methode add column if not exists methode varchar(200);
alter table a7methode add column if not exists methodesoortid int default 0;
alter table a7methode add column if not exists definitie text;
alter table a7methode add column if not exists beschrijving text;
alter table a7methode add column if not exists eval int default 0;
create table if not exists a7parameter (parameterid serial primary key);
alter table a7parameter add column if not exists methodeid int;
alter table a7parameter add column if not exists naam varchar(200);
alter table a7parameter add column if not exists volgnummer int;
alter table a7parameter add column if not exists beschrijving text;
alter table a7parameter add column if not exists parametertype varchar(200);
alter table a7parameter add column if not exists optioneel int default 0;
-- VoorpaginaLinks: a dossier's links (dolink: from vanuitid, to id of anchor kind ankerid) under a heading,
-- for the users with the link's certificate
alter table dolink add column if not exists kop varchar(100);
alter table dolink add column if not exists vn int default 0;
alter table dolink add column if not exists tekst varchar(200);
alter table dolink add column if not exists extraparameters varchar(400) default '';
alter table dolink add column if not exists certificaat varchar(100);
alter table dolink add column if not exists einddatum timestamp;
create or replace view voorpaginalinks as
  select linkid, vanuitid, ankerid, id, kop, vn, tekst as tekst_, extraparameters, certificaat, einddatum from dolink;
-- the services of the installation (VelraVexSession.ServiceDefinitions): the action that a service runs
create table if not exists a8service (serviceid int primary key);
alter table a8service add column if not exists naam varchar(100);
alter table a8service add column if not exists tabelid int default 0;
alter table a8service add column if not exists veldid int default 0;
alter table a8service add column if not exists modelid int default 0;
alter table a8service add column if not exists actie text;
alter table a8service add column if not exists centraal int default 0;
alter table a8service add column if not exists client int default 0;
alter table a8service add column if not exists start varchar(200);
alter table a8service add column if not exists routineid int default 0;
alter table a8service add column if not exists resetstatement text;
alter table a8service add column if not exists volgnummer int;
-- The design database that the code names by its name (design.dbo.x, PostgreSQLConnector: design.x) is this
-- one, as Instance.DesignDb names it: its schema of that name shows the design tables that are read so.
create schema if not exists design;
do $$ declare t text; begin
  foreach t in array array['dmxsoort', 'inprocesstap', 'inafspraaksoort', 'coscenario'] loop
    execute pg_catalog.format('drop view if exists design.%I; create view design.%I as select * from public.%I', t, t, t);
  end loop;
end $$;
