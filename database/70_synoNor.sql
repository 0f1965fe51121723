-- 010 synoNor (2Serve): what the service's start (_2WorkService, Installation), its user task and
-- its queue task (QueueTaskXP, BaseTask) read and write, columns as the code uses them; and the
-- "master" database that BaseTask asks whether a database is in single-user mode (safe to load again).

-- the environment check (zworkid), the queue task's update check (stacktracing), the session's
-- working date (VelraVexSession.WorkDate: none is today)
alter table a2database add column if not exists zworkid int;
alter table a2database add column if not exists stacktracing int default 0;
alter table a2database add column if not exists werkdatum timestamp;
-- the version is a number (2301): BaseTask.CheckVersion (and 012) read it as int, the others as text
do $$ begin
  if (select data_type from information_schema.columns where table_name = 'a2database' and column_name = 'databaseversie') <> 'integer' then
    drop view if exists a1database;
    alter table a2database alter column databaseversie type int using substring(databaseversie from '^\d+')::int;
  end if;
end $$;
-- a1database, the installation's row: Installation reads its version for every destination but XP,
-- the desktop's start-up its row 1, 006 writes aangemaakt/versie/werkdatum, 007 reads werkdatum
do $$ begin
  if exists (select 1 from pg_views where viewname = 'a1database') then drop view a1database; end if;
end $$;
create table if not exists a1database (databaseid int primary key, databaseversie int, zworkid int,
  serviceserver varchar(100), aangemaakt timestamp, versie varchar(50), werkdatum timestamp);
insert into a1database (databaseid, databaseversie) select 1, max(databaseversie) from a2database on conflict do nothing;

-- the session start (Installation: companies, relations, administration 1)
create table if not exists ilbedrijven (bedrijfid int primary key);
alter table ilbedrijven add column if not exists bedrijf varchar(100);
create table if not exists a8tabelrelaties (tabelrelatieid int primary key);
alter table a8tabelrelaties add column if not exists tabelid int;
create table if not exists iladministratie (administratieid int primary key);
alter table iladministratie add column if not exists administratie varchar(100);

-- the server's user (UserTaskXP), its locks (removed at the start), its workplace (QueueTaskXP)
create table if not exists ilgebruiker (gebruikerid serial primary key);
alter table ilgebruiker add column if not exists gebruiker varchar(100);
alter table ilgebruiker add column if not exists aanmeldnaam varchar(100);
create table if not exists a3lock (lockid serial primary key);
alter table a3lock add column if not exists gebruikerid int;
create table if not exists ilwerkplek (werkplekid serial primary key);
alter table ilwerkplek add column if not exists toserve varchar(100);

-- the job queue (QueueRecord), the functions it may call, and the log of server jobs
create table if not exists gequeue (queueid serial primary key);
alter table gequeue add column if not exists moment timestamp default now();
alter table gequeue add column if not exists gebruikerid int default 0;
alter table gequeue add column if not exists serverid int;
alter table gequeue add column if not exists serviceserver varchar(100);
alter table gequeue add column if not exists functieid int default 0;
alter table gequeue add column if not exists uittevoeren varchar(200);
alter table gequeue add column if not exists aanroep text;
alter table gequeue add column if not exists voortgang text;
alter table gequeue add column if not exists voortgang2 text;
alter table gequeue add column if not exists percentage int default 0;
alter table gequeue add column if not exists op timestamp;
alter table gequeue add column if not exists duur int default 0;
alter table gequeue add column if not exists eenheden int default 0;
alter table gequeue add column if not exists keren int default 0;
alter table gequeue add column if not exists opeen int default 0;
alter table gequeue add column if not exists eigenaar int default 0;
alter table gequeue add column if not exists opserver int default 0;
alter table gequeue add column if not exists instructie text;
alter table gequeue add column if not exists aansturing text;
alter table gequeue add column if not exists definitie text;
alter table gequeue add column if not exists wacht int default 0;
alter table gequeue add column if not exists respons int default 0;
create table if not exists a8visualbasic (vbid int primary key);
alter table a8visualbasic add column if not exists ceedefinitie varchar(400);
alter table a8visualbasic add column if not exists maginoefen int default 0;
alter table a8visualbasic add column if not exists aansturing text;
-- the installation's function 65: the bank import that the desktop queues with the statement files (QueueImportBankHandler)
insert into a8cee (functieid, doet) values (65, 'Bankafschriften inlezen') on conflict do nothing;
insert into a8visualbasic (vbid, ceedefinitie, maginoefen) values (65, 'ImportBankHandler(taskId, omgeving, instellingen)', 1) on conflict do nothing;
create table if not exists udservicelog (servicelogid serial primary key);
alter table udservicelog add column if not exists functieid int;
alter table udservicelog add column if not exists queueid int;
alter table udservicelog add column if not exists door int;
alter table udservicelog add column if not exists op timestamp;
alter table udservicelog add column if not exists resultaat int;
alter table udservicelog add column if not exists computer varchar(100);
alter table udservicelog add column if not exists server varchar(100);
alter table udservicelog add column if not exists aanroep text;
alter table udservicelog add column if not exists antwoord text;

-- progress of the running jobs (BaseTask.UpdateQueueStatus)
create table if not exists udagentlog (jobnaam varchar(200) primary key);
alter table udagentlog add column if not exists displaynaam varchar(15);
alter table udagentlog add column if not exists bezig varchar(200);
alter table udagentlog add column if not exists voortgang int;
alter table udagentlog add column if not exists databasenaam varchar(100);
alter table udagentlog add column if not exists gestart timestamp;
alter table udagentlog add column if not exists service int;

-- BaseTask.WaitIfSingleUser connects to the server's "master" database and asks
-- "SELECT user_access_desc From sys.Databases WHERE name = ...": a database whose connection
-- limit is 1 (alter database ... connection limit 1) is in single-user mode.
select 'create database master' where not exists (select from pg_database where datname = 'master') \gexec
\connect master
create schema if not exists sys;
create or replace view sys.databases as
  select datname::varchar(128) as name,
         (case when datconnlimit = 1 then 'SINGLE_USER' else 'MULTI_USER' end)::varchar(60) as user_access_desc,
         oid::int as database_id
  from pg_database;
