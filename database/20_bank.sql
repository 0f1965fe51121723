-- 002 taltaTix (bank import, matching, export, payments): the tables and views its SQL reads and
-- writes, columns as the code uses them. Amounts are in cents (int), as the code writes them.
-- Other parts add the columns they need with "alter table ... add column if not exists".

-- T-SQL format(date, '.NET pattern'[, culture]) as 002 calls it ('yyyyMMdd'); the culture is not used.
create or replace function format(timestamp, text) returns text
  language sql immutable as $$
  select to_char($1, replace(replace(replace(replace(replace(replace($2, 'yyyy', 'YYYY'), 'yy', 'YY'),
    'dd', 'DD'), 'HH', 'HH24'), 'mm', 'MI'), 'ss', 'SS')) $$;
create or replace function format(timestamp, text, text) returns text
  language sql immutable as 'select format($1, $2)';

-- import reports (one per file read), also the reports of other procedures
create table if not exists geverslag (verslagid serial primary key);
alter table geverslag add column if not exists dossierid int default 0;
alter table geverslag add column if not exists procedureid int;
alter table geverslag add column if not exists modelid int;
alter table geverslag add column if not exists betreft varchar;
alter table geverslag add column if not exists door int;
alter table geverslag add column if not exists start timestamp;
alter table geverslag add column if not exists klaar timestamp;
alter table geverslag add column if not exists resultaat int;
alter table geverslag add column if not exists duur int;
alter table geverslag add column if not exists d1 timestamp;
alter table geverslag add column if not exists d2 timestamp;
alter table geverslag add column if not exists t1 varchar;
alter table geverslag add column if not exists t5 varchar;
alter table geverslag add column if not exists m1 text;
alter table geverslag add column if not exists m3 text;
alter table geverslag add column if not exists m4 text;
alter table geverslag add column if not exists m5 text;
do $$ begin
  for i in 1..23 loop
    execute format('alter table geverslag add column if not exists l%s int', i);
  end loop;
end $$;

-- what the last import read from its file (balances, posts, statements)
create table if not exists a3analyse (analyseid serial primary key);
alter table a3analyse add column if not exists betreft varchar;
alter table a3analyse add column if not exists sleutel1 int;
alter table a3analyse add column if not exists bedrag1 int;
alter table a3analyse add column if not exists l1 int;
alter table a3analyse add column if not exists l2 int;
alter table a3analyse add column if not exists t1 varchar;
alter table a3analyse add column if not exists t2 varchar;
alter table a3analyse add column if not exists t4 varchar;
alter table a3analyse add column if not exists t5 varchar;
alter table a3analyse add column if not exists d1 timestamp;
alter table a3analyse add column if not exists m1 text;

create table if not exists dossier (dossierid int primary key);
alter table dossier add column if not exists dossier varchar;
alter table dossier add column if not exists bedrijfid int default 1;
alter table dossier add column if not exists administratieid int default 1;
alter table dossier add column if not exists onderwerpid int;
alter table dossier add column if not exists signaalids varchar default '';

-- the dossiers' bank accounts
create table if not exists rlbankrekening (bankrekeningid serial primary key);
alter table rlbankrekening add column if not exists dossierid int;
alter table rlbankrekening add column if not exists rekening varchar;
alter table rlbankrekening add column if not exists rekeningnummer varchar;
alter table rlbankrekening add column if not exists inleeslabel varchar;
alter table rlbankrekening add column if not exists saldo numeric(15, 2) default 0;
alter table rlbankrekening add column if not exists dagsaldo numeric(15, 2);
alter table rlbankrekening add column if not exists dagsaldomoment timestamp;
alter table rlbankrekening add column if not exists vanbetalen int;
alter table rlbankrekening add column if not exists signaalids varchar default '';

-- bank contracts with the folders their downloads land in
create table if not exists adbankcontract (bankcontractid serial primary key);
alter table adbankcontract add column if not exists bankcontract varchar;
alter table adbankcontract add column if not exists bankdossierid int default 0;
alter table adbankcontract add column if not exists inleesmap varchar;
alter table adbankcontract add column if not exists maskers varchar;
alter table adbankcontract add column if not exists signaalids varchar;

-- bank statements; afschriftid from a8tabel (SqlBase.GetPrimaryKey("adbank"))
create table if not exists adbank (afschriftid int primary key);
alter table adbank add column if not exists dossierid int default 0;
alter table adbank add column if not exists rekening varchar;
alter table adbank add column if not exists soort int default 0;
alter table adbank add column if not exists rekdogid int default 0;
alter table adbank add column if not exists nummer int default 0;
alter table adbank add column if not exists beginsaldo int default 0;
alter table adbank add column if not exists eindsaldo int default 0;
alter table adbank add column if not exists boekdatum timestamp;
alter table adbank add column if not exists aantalposten int default 0;
alter table adbank add column if not exists credit int default 0;
alter table adbank add column if not exists debet int default 0;
alter table adbank add column if not exists inleesdogid int default 0;
alter table adbank add column if not exists methode int default 0;
alter table adbank add column if not exists laatste int default 0;
alter table adbank add column if not exists probleemid int default 0;
alter table adbank add column if not exists eindeffecten int default 0;
alter table adbank add column if not exists fiscaalbeginsaldo int default 0;
alter table adbank add column if not exists fiscaaleindsaldo int default 0;
alter table adbank add column if not exists eerste int default 0;
alter table adbank add column if not exists docids varchar(50);
insert into a8tabel (tabelid, tabel, laatste)
  select (select coalesce(max(tabelid), 0) + 1 from a8tabel), 'adbank', (select coalesce(max(afschriftid), 0) from adbank)
  where not exists (select from a8tabel where tabel = 'adbank');

-- bank posts of the statements
create table if not exists adboekregel (boekregelid serial primary key);
alter table adboekregel add column if not exists tegenrekening varchar;
alter table adboekregel add column if not exists dossierid int default 0;
alter table adboekregel add column if not exists rekdogid int default 0;
alter table adboekregel add column if not exists rekendatum timestamp;
alter table adboekregel add column if not exists afschriftid int;
alter table adboekregel add column if not exists volgnummer int;
alter table adboekregel add column if not exists datum timestamp;
alter table adboekregel add column if not exists bedrag int default 0;
alter table adboekregel add column if not exists toelichting varchar;
alter table adboekregel add column if not exists vandossierid int default 0;
alter table adboekregel add column if not exists af int default 0;
alter table adboekregel add column if not exists bij int default 0;
alter table adboekregel add column if not exists verwerkteposten int default 0;
alter table adboekregel add column if not exists verwerktbedrag int default 0;
alter table adboekregel add column if not exists verwerking int default 0;
alter table adboekregel add column if not exists bankcode int default 0;
alter table adboekregel add column if not exists specificatie int default 0;
alter table adboekregel add column if not exists endtoendid int default 0;
alter table adboekregel add column if not exists naamstelling varchar;
alter table adboekregel add column if not exists rubriekid int default 0;
alter table adboekregel add column if not exists transactiecode varchar;
alter table adboekregel add column if not exists postidentificatie varchar;
alter table adboekregel add column if not exists afschriftrekening varchar;

-- debts, obligations and their expected payments (prognoses)
create table if not exists adschuld (schuldid serial primary key);
alter table adschuld add column if not exists dossierid int;
alter table adschuld add column if not exists signaalids varchar default '';

create table if not exists adverplichting (verplichtingid serial primary key);
alter table adverplichting add column if not exists dossierid int;
alter table adverplichting add column if not exists schuldid int default 0;
alter table adverplichting add column if not exists rekeningid int default 0;
alter table adverplichting add column if not exists bankrekeningid int;
alter table adverplichting add column if not exists bankrekening varchar;
alter table adverplichting add column if not exists naamstelling varchar;
alter table adverplichting add column if not exists betaalomschrijving varchar;
alter table adverplichting add column if not exists betaalkenmerk varchar;
alter table adverplichting add column if not exists plusminbedrag int default 0;
alter table adverplichting add column if not exists plusplusbedrag int default 0;
alter table adverplichting add column if not exists plusmindag int default 0;
alter table adverplichting add column if not exists vsoortid int;
alter table adverplichting add column if not exists rubriekid int;
alter table adverplichting add column if not exists betaalwijzeid int;
alter table adverplichting add column if not exists aantal int;
alter table adverplichting add column if not exists aantal2 int;

create table if not exists adprognose (prognoseid serial primary key);
alter table adprognose add column if not exists verplichtingid int;
alter table adprognose add column if not exists dossierid int;
alter table adprognose add column if not exists bankrekeningid int;
alter table adprognose add column if not exists tegenrekening int;
alter table adprognose add column if not exists eigenaarid int;
alter table adprognose add column if not exists datum timestamp;
alter table adprognose add column if not exists bedrag int default 0;
alter table adprognose add column if not exists statusid int default 0;
alter table adprognose add column if not exists wasstatus1 int;
alter table adprognose add column if not exists wasstatus2 int;
alter table adprognose add column if not exists verwerken int default 1;
alter table adprognose add column if not exists betaalbaar int default 0;
alter table adprognose add column if not exists overmaken timestamp;
alter table adprognose add column if not exists uitvoering timestamp;
alter table adprognose add column if not exists verklaring varchar;
alter table adprognose add column if not exists betaalwijzeid int;
alter table adprognose add column if not exists betaalkenmerk varchar;
alter table adprognose add column if not exists betaalomschrijvingkt1 varchar;
alter table adprognose add column if not exists foutcode int default 0;
alter table adprognose add column if not exists betaalrunid int default 0;
alter table adprognose add column if not exists prioriteit int;
alter table adprognose add column if not exists oormerk varchar;

-- a bank post processed against a prognose
create table if not exists adverwerking (verwerkid serial primary key);
alter table adverwerking add column if not exists boekregelid int;
alter table adverwerking add column if not exists metboekregelid int;
alter table adverwerking add column if not exists verplichtingid int;
alter table adverwerking add column if not exists prognoseid int;
alter table adverwerking add column if not exists rekeningid int;
alter table adverwerking add column if not exists bedrag int;
alter table adverwerking add column if not exists schuldid int;
alter table adverwerking add column if not exists door varchar;
alter table adverwerking add column if not exists op timestamp;

-- unprocessed bank posts with their account and dossier (account by id or by number)
create or replace view adbankpostenvoormatching as
  select b.inleesdogid, p.boekregelid, p.afschriftid, p.datum, p.bedrag, p.tegenrekening, isnull(p.toelichting, '') as omschrijving,
    p.naamstelling, p.endtoendid, r.bankrekeningid, r.dossierid, d.dossier, d.administratieid
  from adboekregel p
  inner join adbank b on p.afschriftid = b.afschriftid
  inner join rlbankrekening r on b.rekdogid = r.bankrekeningid or b.rekening = replace(replace(r.rekeningnummer, ' ', ''), '.', '')
  left join dossier d on r.dossierid = d.dossierid
  where p.verwerking = 0;

-- prognoses still to be processed, with the amount and date window a bank post must fall in
create or replace view adprognosesvoormatching as
  select p.prognoseid, p.verplichtingid, p.dossierid, d.bedrijfid, v.rekeningid, v.schuldid, p.bedrag,
    p.bedrag - isnull(v.plusminbedrag, 0) as minbedrag, p.bedrag + isnull(v.plusplusbedrag, 0) as plusbedrag,
    p.datum as peildatum, p.datum - isnull(v.plusmindag, 0) * interval '1 day' as mindatum,
    p.datum + isnull(v.plusmindag, 0) * interval '1 day' as plusdatum,
    v.bankrekening as tegenrekening, isnull(v.betaalomschrijving, '') as betaalomschrijving
  from adprognose p
  inner join adverplichting v on p.verplichtingid = v.verplichtingid
  left join dossier d on p.dossierid = d.dossierid
  where p.verwerken = 1;

-- record locks (007 RecordLock), taken per account while its statements are written
create table if not exists udrecordlock (gebruikerid int, tekst varchar, record int);

-- database triggers that Utilities.SetTriggers switches off around bulk work
create table if not exists a8trigger (triggerid int primary key, tabel varchar, naam varchar);

-- basic settings (Utilities.BasisInstelling) and dossier data (significant obligation in l1)
create table if not exists inbasisinstelling (biid int primary key, waarde int);
create table if not exists dodata (dossierid int, regel int, l1 int);

-- combo lists (VelraVexSession.ComboLists); AccountNumber checks account numbers against the
-- character set 'bankrekening' of list 'tekenset'
create table if not exists a4combo (comboid varchar, cid int, inhoud varchar);
alter table a4combo add column if not exists volgnummer int;
alter table a4combo add column if not exists specificatie varchar;
alter table a4combo add column if not exists verderetoelichting varchar;
insert into a4combo (comboid, cid, inhoud, specificatie)
  select 'tekenset', 1, 'bankrekening', '0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz'
  where not exists (select from a4combo where comboid = 'tekenset' and inhoud = 'bankrekening');

-- ===== the payment runs of BetaalDossier (Betalen): per account of a dossier its totals =====
-- the accounts as the payment code reads them (the view rlbankrekeningen is in 61_modules.sql)
alter table rlbankrekening add column if not exists soortid int default 0;
alter table rlbankrekening add column if not exists relatieid int default 0;
alter table rlbankrekening add column if not exists roodstand int default 0;
alter table rlbankrekening add column if not exists rcgebruiken int default 0;
create table if not exists adzbetaalrun (bankrekeningid int primary key);
create table if not exists adzincassorun (rekdogid int primary key);
do $$ declare t text; begin
  foreach t in array array['adzbetaalrun', 'adzincassorun'] loop
    execute pg_catalog.format('alter table %I add column if not exists dossierid int, add column if not exists rekening varchar(50),
      add column if not exists eigenaarid int, add column if not exists eindsaldo numeric(18, 2) default 0,
      add column if not exists posten int default 0, add column if not exists totaalposten numeric(18, 2) default 0,
      add column if not exists horizondatum timestamp, add column if not exists geselecteerd int default 0,
      add column if not exists overtemaken numeric(18, 2) default 0, add column if not exists status int default 0,
      add column if not exists rc numeric(18, 2) default 0, add column if not exists nogleefgeld numeric(18, 2) default 0,
      add column if not exists betaald numeric(18, 2) default 0, add column if not exists reservering numeric(18, 2) default 0,
      add column if not exists incasso numeric(18, 2) default 0', t);
  end loop;
end $$;
alter table adzincassorun add column if not exists teincasseren numeric(18, 2) default 0;
alter table adzbetaalrun add column if not exists fiatteren int default 0;
alter table adzbetaalrun add column if not exists gecontroleerd int default 0;
alter table adzbetaalrun add column if not exists reserveringjson text;
