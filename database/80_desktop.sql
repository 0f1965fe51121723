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
