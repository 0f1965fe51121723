-- 012 ixsaZo, mail import and sending (MailProcessorXP, VelravexMailer): the mail accounts and
-- servers, the messages with their roles, contents and attachments, the spam rules, and the views,
-- functions and procedure the mail code calls, columns as the code reads and writes them (safe to
-- load again).

-- ===== mail servers and accounts (GetMailAccounts, GetSmtpAccounts, GetTestAccounts) =====
create table if not exists ilmailserver (mailserverid int primary key);
alter table ilmailserver add column if not exists mailserver varchar(200) default '';
alter table ilmailserver add column if not exists poort int default 143;
-- 0 IMAP, 1 POP3 (MailProtocol)
alter table ilmailserver add column if not exists protocol int default 0;
-- 0 none, 1 SSL, 2 and up STARTTLS (MailConfig.Encryption)
alter table ilmailserver add column if not exists beveiliging int default 0;
alter table ilmailserver add column if not exists spamidentificatie varchar(100) default '';

create table if not exists ilsmtp (smtpid int primary key);
alter table ilsmtp add column if not exists server varchar(200) default '';
alter table ilsmtp add column if not exists serverpoort int default 25;
alter table ilsmtp add column if not exists gebruikersnaam varchar(200) default '';
alter table ilsmtp add column if not exists wachtwoord varchar(200) default '';
alter table ilsmtp add column if not exists adressering int default 0;
alter table ilsmtp add column if not exists versleuteling int default 0;
alter table ilsmtp add column if not exists signaalid int default 0;
alter table ilsmtp add column if not exists testmoment timestamp;
alter table ilsmtp add column if not exists resultaat text;

create table if not exists ilmailaccount (mailaccountid int primary key);
alter table ilmailaccount add column if not exists account varchar(200) default '';
alter table ilmailaccount add column if not exists wachtwoord varchar(200) default '';
-- 1: log in with aanmeldenmet, 2: with a token, else with wachtwoord
alter table ilmailaccount add column if not exists aanmeldingid int default 0;
alter table ilmailaccount add column if not exists aanmeldenmet varchar(200) default '';
alter table ilmailaccount add column if not exists imapid int default 0;
alter table ilmailaccount add column if not exists smtpid int default 0;
alter table ilmailaccount add column if not exists bedrijfid int default 0;
alter table ilmailaccount add column if not exists emailid int default 0;
alter table ilmailaccount add column if not exists alias varchar(200) default '';
alter table ilmailaccount add column if not exists aliassen text default '';
-- "folder.uidvalidity.uid" of the last message fetched from each folder, separated by ';'
alter table ilmailaccount add column if not exists lastuid varchar(1000) default '';
alter table ilmailaccount add column if not exists ophalen int default 0;
-- minutes between automatic rounds (0: none)
alter table ilmailaccount add column if not exists automatisch int default 0;
alter table ilmailaccount add column if not exists laatstekeer timestamp default '1900-01-01';
alter table ilmailaccount add column if not exists autosyncd timestamp default '1900-01-01';
alter table ilmailaccount add column if not exists removedelay int default 0;
alter table ilmailaccount add column if not exists spamdelay int default 0;
alter table ilmailaccount add column if not exists servermovesspam int default 0;
alter table ilmailaccount add column if not exists inbox varchar(400) default '';
alter table ilmailaccount add column if not exists spambox varchar(200) default '';
alter table ilmailaccount add column if not exists sendbox varchar(200) default '';
alter table ilmailaccount add column if not exists draftbox varchar(200) default '';
alter table ilmailaccount add column if not exists trash varchar(200) default '';
-- an 'S' marks an account the service works for
alter table ilmailaccount add column if not exists signaalids varchar(100) default '';

alter table iladministratie add column if not exists vlagl3 int default 0;
-- MailProcessorXP looks for an archive database (name + "achief") among the server's databases,
-- from the application database (70_synoNor.sql has the same view in master)
create schema if not exists sys;
create or replace view sys.databases as
  select datname::varchar(128) as name,
         (case when datconnlimit = 1 then 'SINGLE_USER' else 'MULTI_USER' end)::varchar(60) as user_access_desc,
         oid::int as database_id
  from pg_database;
alter table a2database add column if not exists deltamaildagen int default 0;

-- the views the code creates on SQL Server (CREATE OR ALTER view ToServe...), columns never null;
-- GetMailAccounts creates its view again on each pass where it finds it: with the columns' types
-- of the code's own view, so that PostgreSQL can replace it
drop view if exists toservegetmailaccounts;
create view toservegetmailaccounts as
  select distinct s.protocol, ma.mailaccountid, s.poort as serverpoort, s.mailserver as server, ma.bedrijfid,
         coalesce(nullif(a.vlagl3, 0), (select max(zworkid) from a2database), 0) as velravexid,
         ma.account as gebruikersnaam,
         coalesce(case when ma.aanmeldingid = 1 then ma.aanmeldenmet when ma.aanmeldingid = 2 then '[token]' else ma.wachtwoord end, '') as wachtwoord,
         s.beveiliging, coalesce(ma.lastuid, '')::varchar(1000) as lastuid, ma.automatisch, coalesce(ma.laatstekeer, '1900-01-01') as laatstekeer,
         coalesce(s.spamidentificatie, '')::varchar(100) as spamidentificatie, ma.removedelay, ma.ophalen, ma.smtpid, ma.spamdelay,
         ma.servermovesspam, coalesce(ma.autosyncd, '1900-01-01') as autosyncd, coalesce(ma.inbox, '')::varchar(400) as inbox,
         coalesce(ma.spambox, '')::varchar(200) as spambox, coalesce(ma.sendbox, '')::varchar(200) as sendbox,
         coalesce(ma.draftbox, '')::varchar(200) as draftbox, coalesce(ma.trash, '')::varchar(200) as trash, coalesce(ma.signaalids, '') as signaalids
  from ilmailaccount ma
  inner join iladministratie a on ma.bedrijfid = a.administratieid
  inner join ilmailserver s on ma.imapid = s.mailserverid
  where charindex('S', ma.signaalids) > 0;

create or replace view toservegetsmtpaccounts as
  select s.smtpid, s.server, s.serverpoort,
         case when isnull(s.gebruikersnaam, '') > '' then s.gebruikersnaam else ma.account end as gebruikersnaam,
         coalesce(case when ma.aanmeldingid = 1 then ma.aanmeldenmet when ma.aanmeldingid = 2 then '[token]'
                       else case when isnull(s.wachtwoord, '') > '' then s.wachtwoord else ma.wachtwoord end end, '') as wachtwoord,
         s.adressering, s.versleuteling, ma.mailaccountid, ma.account, coalesce(ma.alias, '') as alias, ma.automatisch,
         coalesce(ma.autosyncd, '1900-01-01') as autosyncd
  from ilsmtp s
  inner join ilmailaccount ma on s.smtpid = ma.smtpid
  where charindex('S', ma.signaalids) > 0;

create or replace view toservegettestaccounts as
  select distinct coalesce(s.protocol, 0) as protocol, ma.mailaccountid, coalesce(s.poort, 0) as serverpoort,
         coalesce(s.mailserver, '') as server, ma.bedrijfid,
         coalesce(nullif(a.vlagl3, 0), (select max(zworkid) from a2database), 0) as velravexid,
         ma.account as gebruikersnaam,
         coalesce(case when ma.aanmeldingid = 1 then ma.aanmeldenmet when ma.aanmeldingid = 2 then '[token]' else ma.wachtwoord end, '') as wachtwoord,
         case when isnull(t.gebruikersnaam, '') > '' then t.gebruikersnaam else ma.account end as smtpgebruikersnaam,
         coalesce(case when ma.aanmeldingid = 1 then ma.aanmeldenmet when ma.aanmeldingid = 2 then '[token]'
                       else case when isnull(t.wachtwoord, '') > '' then t.wachtwoord else ma.wachtwoord end end, '') as smtpwachtwoord,
         coalesce(s.beveiliging, 0) as beveiliging, coalesce(ma.lastuid, '') as lastuid, ma.automatisch,
         coalesce(ma.laatstekeer, '1900-01-01') as laatstekeer, coalesce(s.spamidentificatie, '') as spamidentificatie,
         ma.removedelay, ma.ophalen, ma.smtpid, ma.spamdelay, ma.servermovesspam, coalesce(ma.autosyncd, '1900-01-01') as autosyncd,
         coalesce(ma.inbox, '') as inbox, coalesce(ma.spambox, '') as spambox, coalesce(ma.sendbox, '') as sendbox,
         coalesce(ma.draftbox, '') as draftbox, coalesce(ma.trash, '') as trash, coalesce(ma.signaalids, '') as signaalids,
         coalesce(t.server, '') as smtpserver, coalesce(t.serverpoort, 0) as smtppoort, coalesce(t.versleuteling, 0) as versleuteling
  from ilmailaccount ma
  inner join iladministratie a on ma.bedrijfid = a.administratieid
  left join ilmailserver s on ma.imapid = s.mailserverid
  left join ilsmtp t on ma.smtpid = t.smtpid
  where ma.smtpid > 0 or (isnull(s.mailserverid, 0) > 0 and ma.ophalen = 1);

-- ===== relations and their addresses (berichtafzender, SaveIncomingMailRol, GetMailsForAccount) =====
create table if not exists rlatie (relatieid int primary key);
alter table rlatie add column if not exists relatie varchar(200) default '';
alter table rlatie add column if not exists zoeknaam varchar(200) default '';
alter table rlatie add column if not exists referentie varchar(200) default '';
-- contact numbers of relations; categorieid 31: e-mail address
create table if not exists rlnummer (nummerid int primary key);
alter table rlnummer add column if not exists relatieid int default 0;
alter table rlnummer add column if not exists werkzaamid int default 0;
alter table rlnummer add column if not exists categorieid int default 0;
alter table rlnummer add column if not exists nummer varchar(200) default '';
-- the mail domains (websites) of relations
create table if not exists rlemailaccounts (emailaccountid serial primary key);
alter table rlemailaccounts add column if not exists relatieid int default 0;
alter table rlemailaccounts add column if not exists werkzaamid int default 0;
alter table rlemailaccounts add column if not exists website varchar(200) default '';
-- the relations involved in a dossier
alter table dobetrokken add column if not exists relatieid int default 0;

-- who an address belongs to: a relation's e-mail address (first), or one of the mail accounts of
-- a user (ilmail)
create or replace function berichtafzender(adres text, naam text)
returns table (relid int, werkzaamid int, nummerid int, gebruikerid int, holder varchar, volgorde int)
language sql stable as $$
  select n.relatieid, coalesce(n.werkzaamid, 0), n.nummerid, 0, coalesce(nullif(r.relatie, ''), n.nummer)::varchar, 1
  from rlnummer n left join rlatie r on r.relatieid = n.relatieid
  where n.categorieid = 31 and lower(n.nummer) = lower(adres)
  union all
  select 0, 0, 0, m.gebruikerid, ma.account::varchar, 2
  from ilmailaccount ma inner join ilmail m on m.mailaccountid = ma.mailaccountid
  where lower(ma.account) = lower(adres) and coalesce(m.gebruikerid, 0) > 0
$$;

-- ===== messages (ProcessReadEmail, GetMailsForAccount, SetStatusForMessage) =====
alter table tkbericht add column if not exists kenmerk varchar(100) default '';
alter table tkbericht add column if not exists berichtwijzeid int default 0;
alter table tkbericht add column if not exists reactieop int default 0;
alter table tkbericht add column if not exists onderwerp varchar(400) default '';
alter table tkbericht add column if not exists door int default 0;
alter table tkbericht add column if not exists op timestamp;
alter table tkbericht add column if not exists attachments int;
alter table tkbericht add column if not exists stuurinfo text default '';
alter table tkbericht add column if not exists mailaccountid int default 0;
alter table tkbericht add column if not exists archiefid int default 0;
alter table tkbericht add column if not exists archiefdatabase varchar(100) default '';
alter table tkbericht add column if not exists mutatiedatum timestamp;
alter table tkbericht add column if not exists signaalids varchar(100) default '';
alter table tkbericht add column if not exists certificaat varchar(100) default '';
alter table tkbericht add column if not exists uitimap varchar(200) default '';
alter table tkbericht add column if not exists afzender text default '';
alter table tkbericht add column if not exists aan text default '';
alter table tkbericht add column if not exists spamid int default 0;
alter table tkbericht add column if not exists ocr text;
alter table tkbericht add column if not exists leesbevestiging int default 0;
alter table tkbericht add column if not exists formulierversie varchar(50);
alter table tkbericht add column if not exists crc varchar(50);
alter table tkbericht add column if not exists door2serve int default 0;
-- a new incoming mail gets the next number (the code inserts without berichtid, as into an
-- identity column; other code numbers its messages itself)
create or replace function tkbericht_volgende() returns int language sql volatile as
  'select coalesce(max(berichtid), 0) + 1 from tkbericht';
alter table tkbericht alter column berichtid set default tkbericht_volgende();

alter table tkberichtrol add column if not exists brolid int;
alter table tkberichtrol add column if not exists rolid int default 0;
alter table tkberichtrol add column if not exists naam varchar(400) default '';
alter table tkberichtrol add column if not exists emailadres varchar(400) default '';
alter table tkberichtrol add column if not exists relatieid int default 0;
alter table tkberichtrol add column if not exists werkzaamid int default 0;
alter table tkberichtrol add column if not exists emailid int default 0;
alter table tkberichtrol add column if not exists adresid int default 0;
alter table tkberichtrol add column if not exists faxid int default 0;
alter table tkberichtrol add column if not exists statusid int default 0;
alter table tkberichtrol add column if not exists gebruikerid int default 0;

alter table tkberichtcontent add column if not exists invoer text;
alter table tkberichtcontent add column if not exists inhoud text;

alter table tkattachment alter column attachment type text;
alter table tkattachment alter column contenttype type varchar(200);
alter table tkattachment add column if not exists volgnummer int default 0;
alter table tkattachment add column if not exists id int default 0;
alter table tkattachment add column if not exists naam varchar(400) default '';
alter table tkattachment add column if not exists contentid varchar(400);
alter table tkattachment add column if not exists encoding varchar(50) default '';
alter table tkattachment add column if not exists visual int default 0;
alter table tkattachment add column if not exists ocr text;
alter table tkattachment add column if not exists crc varchar(50);
alter table tkattachment add column if not exists statusid int default 0;

insert into a8tabel (tabelid, tabel, laatste)
  select (select coalesce(max(tabelid), 0) + 1 from a8tabel), 'tkattachment', (select coalesce(max(attachmentid), 0) from tkattachment)
  where not exists (select from a8tabel where tabel = 'tkattachment');
insert into a8tabel (tabelid, tabel, laatste)
  select (select coalesce(max(tabelid), 0) + 1 from a8tabel), 'tkberichtrol', (select coalesce(max(brolid), 0) from tkberichtrol)
  where not exists (select from a8tabel where tabel = 'tkberichtrol');

-- the archive the content and attachments of new mail go to: the one with statusid 11
-- (0 files, 1 password-protected .2wk files, 2 the database)
create table if not exists dmxarchief (archiefid int primary key);
alter table dmxarchief add column if not exists archief varchar(100) default '';
alter table dmxarchief add column if not exists statusid int default 0;
insert into dmxarchief (archiefid, archief) values (0, 'bestanden'), (1, 'versleutelde bestanden'), (2, 'database')
  on conflict (archiefid) do nothing;

-- the text a mail is found by (ExtractContent): spellings replaced, stop words left out
create table if not exists dmschrijfwijzen (schrijfwijzeid serial primary key);
alter table dmschrijfwijzen add column if not exists schrijft varchar(200) default '';
alter table dmschrijfwijzen add column if not exists inhoud varchar(200) default '';
create table if not exists dmxstopwoorden (stopword varchar(100) primary key);
create table if not exists dmocr (ocrid serial primary key);
alter table dmocr add column if not exists berichtid int default 0;

-- the header lines shown above a stored mail (CreateHeader)
create or replace function tkberichtheaders(bid int) returns table (rubriek varchar, inhoud text, vo int)
language sql stable as $$
  select 'Van:'::varchar, afzender, 1 from tkbericht where berichtid = bid
  union all select 'Aan:', aan, 2 from tkbericht where berichtid = bid
  union all select 'Datum:', to_char(datumtijd, 'DD-MM-YYYY HH24:MI'), 3 from tkbericht where berichtid = bid
  union all select 'Onderwerp:', onderwerp, 4 from tkbericht where berichtid = bid
  union all select 'Kenmerk:', kenmerk, 5 from tkbericht where berichtid = bid
$$;

-- a stored mail handed on to the documents (WriteMessageContent, ExtractOcr): filed under the
-- dossiers its relations are involved in (tkberichtdossier); a function, as the connector calls it
create or replace function bericht2ocr(berichtid int) returns void language sql as $$
  insert into tkberichtdossier (berichtid, dossierid)
  select distinct r.berichtid, b.dossierid
  from tkberichtrol r inner join dobetrokken b on b.relatieid = r.relatieid
  where r.berichtid = bericht2ocr.berichtid and r.relatieid > 0
    and not exists (select from tkberichtdossier d where d.berichtid = r.berichtid and d.dossierid = b.dossierid)
$$;

-- ===== spam rules (MailProcessorXP: soortspamid 1 to, 2 DKIM domain, 3 from, 4 subject, 5 content) =====
create table if not exists tkxspam (spamid int primary key);
alter table tkxspam add column if not exists soortspamid int default 0;
alter table tkxspam add column if not exists bestemming varchar(400) default '';
alter table tkxspam add column if not exists isham int default 0;
