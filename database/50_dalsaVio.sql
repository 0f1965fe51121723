-- 009 dalsaVio (WUS court documents, 2look pages): the tables and functions its SQL reads, columns as
-- the code uses them. Other parts add the columns they need with "alter table ... add column if not exists".

-- WUS templates (DocumentGenerator: CollectWusReport, GenerateWUSFormulier)
create table if not exists wussjabloon (sjabloonid serial primary key);
alter table wussjabloon add column if not exists sjabloon varchar;
alter table wussjabloon add column if not exists sjabloonidentificatie varchar;
alter table wussjabloon add column if not exists versiemodel int;

-- the elements of a template: sections ('Sectie') holding fields; a 'Lijst' holds the fields of its
-- repeated lines; labelkolom/labelspan and waardekolom/waardespan place label and value on the grid
create table if not exists wusgegeven (gegevenid serial primary key);
alter table wusgegeven add column if not exists sjabloonid int;
alter table wusgegeven add column if not exists identificatie varchar;
alter table wusgegeven add column if not exists referentie varchar;
alter table wusgegeven add column if not exists verplicht int default 0;
alter table wusgegeven add column if not exists relevant int default 0;
alter table wusgegeven add column if not exists tiepe varchar;
alter table wusgegeven add column if not exists alleenlezen int default 0;
alter table wusgegeven add column if not exists eigen int default 0;
alter table wusgegeven add column if not exists parentgegevenid int default 0;
alter table wusgegeven add column if not exists volgnummer int default 0;
alter table wusgegeven add column if not exists labelkolom int default 0;
alter table wusgegeven add column if not exists labelspan int default 0;
alter table wusgegeven add column if not exists labelopmaak varchar default '';
alter table wusgegeven add column if not exists waardeopmaak varchar default '';
alter table wusgegeven add column if not exists waardekolom int default 0;
alter table wusgegeven add column if not exists waardespan int default 0;
alter table wusgegeven add column if not exists aansturing varchar default '';

-- visibility rules: show danidentificatie when alsidentificatie compares (vergelijking) to
-- testwaarde, or to the field testidentificatie (CollectLogicRules, WusLogica)
create table if not exists wuslogica (logicaid serial primary key);
alter table wuslogica add column if not exists sjabloonid int;
alter table wuslogica add column if not exists identificatie varchar;
alter table wuslogica add column if not exists alsidentificatie varchar;
alter table wuslogica add column if not exists danidentificatie varchar;
alter table wuslogica add column if not exists eigen int default 0;
alter table wuslogica add column if not exists vergelijking varchar;
alter table wuslogica add column if not exists testwaarde varchar;
alter table wuslogica add column if not exists testidentificatie varchar;
alter table wuslogica add column if not exists negeer int;

-- the answers of a filled-in form, the newest (highest waardeid) counts (CollectReportData)
create table if not exists wuswaarden (waardeid serial primary key);
alter table wuswaarden add column if not exists formulierid int;
alter table wuswaarden add column if not exists identificatie varchar;
alter table wuswaarden add column if not exists waarde text;

create table if not exists wusbijlagen (bijlageid serial primary key);
alter table wusbijlagen add column if not exists formulierid int;
alter table wusbijlagen add column if not exists identificatie varchar;
alter table wusbijlagen add column if not exists bestandsnaam varchar;

-- the options of an 'Optie' element: its aansturing "cid;inhoud;cid;inhoud..."
create or replace function wusoptiesastable(p_aansturing text) returns table (cid text, inhoud text)
  language sql stable as $$
  select a.parts[i], a.parts[i + 1]
  from (select string_to_array(coalesce(p_aansturing, ''), ';') as parts) a,
       generate_series(1, coalesce(array_length(a.parts, 1), 0) - 1, 2) i $$;

-- a template as the screen components KeiDocument lays out (FormComponent): one grid row per section
-- and field in order (path); the fields of a 'Lijst' or 'BESTANDEN' get row 0 and are reached through
-- their parent. Types: Sectie group header, Lijst repeated block (Memo), BESTANDEN list of files,
-- Tekst/Memo text, Getal number, Euro/TOTAAL amount, Datum date, JaNee yes/no, Optie option list (its
-- aansturing the source). Read-only elements are left out by behaviour (invoerid 71). The client
-- version (p_klantversie) has the same elements.
create or replace function wusformelementen(p_sjabloonid int, p_klantversie int)
  returns table (elementid int, formid int, identificatie varchar, rij int, groep varchar, labeltekst varchar,
    rubriekid int, zichtbaarheid int, bron varchar, aansturing varchar, labelstart int, labelend int,
    labelaansturing varchar, kolomstart int, kolomend int, invoerid int, parentgegevenid int, path text)
  language sql stable as $$
  with e as (
    select g.*, p.tiepe as parenttiepe,
      case when g.tiepe = 'Sectie' then g.referentie when p.tiepe = 'Sectie' then p.referentie when pp.tiepe = 'Sectie' then pp.referentie end as sectie,
      case when p.tiepe = 'Sectie' then lpad(p.volgnummer::text, 5, '0') || '.' when pp.tiepe = 'Sectie' then lpad(pp.volgnummer::text, 5, '0') || '.' else '' end
        || case when pp.tiepe = 'Sectie' then lpad(p.volgnummer::text, 5, '0') || '.' else '' end
        || lpad(g.volgnummer::text, 5, '0') as epath
    from wusgegeven g
    left join wusgegeven p on p.gegevenid = g.parentgegevenid and p.sjabloonid = g.sjabloonid
    left join wusgegeven pp on pp.gegevenid = p.parentgegevenid and pp.sjabloonid = g.sjabloonid
    where g.sjabloonid = p_sjabloonid)
  select e.gegevenid, e.sjabloonid, e.identificatie,
    case when coalesce(e.parenttiepe, '') in ('Lijst', 'BESTANDEN') then 0
      else (row_number() over (partition by coalesce(e.parenttiepe, '') in ('Lijst', 'BESTANDEN') order by e.epath))::int end,
    e.sectie, e.referentie,
    case e.tiepe when 'Sectie' then 2 when 'Lijst' then 916 when 'BESTANDEN' then 850 when 'Bijlagen' then 850
      when 'Tekst' then 800 when 'Memo' then 800 when 'Getal' then 900 when 'Euro' then 902 when 'TOTAAL' then 902
      when 'Datum' then 700 when 'JaNee' then 906 when 'Optie' then 305 else 0 end,
    4, case when e.tiepe = 'Optie' then e.aansturing else '' end, e.waardeopmaak,
    e.labelkolom, case when e.labelkolom > 0 then e.labelkolom + greatest(e.labelspan, 1) - 1 else 0 end,
    e.labelopmaak,
    e.waardekolom, case when e.waardekolom > 0 then e.waardekolom + greatest(e.waardespan, 1) - 1 else 0 end,
    case when e.alleenlezen = 1 then 71 else 0 end, e.parentgegevenid, e.epath
  from e $$;

-- the Razor reports ReportGenerator renders (israzor, israzorparameter, israzorsource) are in 61_modules.sql

-- ===== the 2look synchronisation (ToLookSynchronisation), on the installation's side =====
-- Per administration a dossier with onderwerpid 200 holds the 2look settings in its dodata row 1:
-- m2 the 2look database's connection string, t3 the 2look website, l3 the encryption style (1: no
-- master key), l1 sync on events; the connection test writes its report (m3), score (l6) and date
-- (d2); t6 and t7 are the style sheet and logo. Version "k" keeps them in gepaneeldata (grid 22).
alter table dodata add column if not exists l3 int default 0;
alter table dodata add column if not exists l6 int default 0;
alter table dodata add column if not exists m2 text;
alter table dodata add column if not exists m3 text;
alter table dodata add column if not exists d2 timestamp;
alter table dodata add column if not exists t3 varchar(400);
alter table dodata add column if not exists t6 varchar(400);
alter table dodata add column if not exists t7 varchar(400);
create table if not exists gepaneeldata (gepaneeldataid serial primary key);
alter table gepaneeldata add column if not exists gridid int;
alter table gepaneeldata add column if not exists regel int;
alter table gepaneeldata add column if not exists l3 int default 0;
alter table gepaneeldata add column if not exists l4 int default 0;
alter table gepaneeldata add column if not exists m2 text;
alter table gepaneeldata add column if not exists m4 text;
alter table gepaneeldata add column if not exists n1 timestamp;
alter table gepaneeldata add column if not exists t4 varchar(400);
alter table gepaneeldata add column if not exists t5 varchar(400);
alter table gepaneeldata add column if not exists t6 varchar(400);
create table if not exists iladministratie (administratieid int primary key);

-- a client's 2look account (wijze 5): its login (informatie, wachtwoord, pincode), end (totenmet),
-- sync state (tosync: 3 new, 6 done, 7 to remove, 5 removed, 9 changed) and last sync (laatste)
create table if not exists mgcommunicatie (mgcommunicatieid int primary key);
alter table mgcommunicatie add column if not exists dossierid int;
alter table mgcommunicatie add column if not exists administratieid int;
alter table mgcommunicatie add column if not exists relatieid int default 0;
alter table mgcommunicatie add column if not exists werkzaamid int default 0;
alter table mgcommunicatie add column if not exists wijze int default 0;
alter table mgcommunicatie add column if not exists informatie varchar(200);
alter table mgcommunicatie add column if not exists wachtwoord varchar(200);
alter table mgcommunicatie add column if not exists pincode varchar(50);
alter table mgcommunicatie add column if not exists totenmet timestamp;
alter table mgcommunicatie add column if not exists laatste timestamp;
alter table mgcommunicatie add column if not exists tosync int default 0;
-- betreft is the kind of a tab, on mglook: the queries join both tables and name it bare
alter table mgcommunicatie drop column if exists betreft;
-- the tabs of an account: betreft their kind (a4combo '2looktabbladen', whose specificatie names the
-- page's report; 1 the dossier page, 20 debts, 40 a report (id: dorapportage), 70 an earmark (referentie,
-- id its bank account)), stuur1-3 their settings, tosyncsub (0 new, 3 changed, 6 done, 7 to remove)
create table if not exists mglook (mglookid serial primary key);
alter table mglook add column if not exists mgcommunicatieid int;
alter table mglook add column if not exists betreft int default 0;
alter table mglook add column if not exists id int default 0;
alter table mglook add column if not exists referentie varchar(200);
alter table mglook add column if not exists stuur1 int default 0;
alter table mglook add column if not exists stuur2 int default 0;
alter table mglook add column if not exists stuur3 int default 0;
alter table mglook add column if not exists tosyncsub int default 0;
alter table mglook add column if not exists syncmemo text default '';
create table if not exists dorapportage (dossierid int);
alter table dorapportage add column if not exists rapportageid serial;
alter table dorapportage add column if not exists rapport text;

-- payments asked for on 2look become obligations of grid 4280 (tekst1 the 2look payment id, aantal its
-- status: a4combo '2lookbetaalstatus') with their prognosis
alter table adverplichting add column if not exists relatieid int default 0;
alter table adverplichting add column if not exists naam varchar(200);
alter table adverplichting add column if not exists adres varchar(200);
alter table adverplichting add column if not exists oormerk varchar(100);
alter table adverplichting add column if not exists op timestamp;
alter table adverplichting add column if not exists alszin varchar(200);
alter table adverplichting add column if not exists prioriteit int default 0;
create table if not exists adverplgrid (verplgridid serial primary key);
alter table adverplgrid add column if not exists regel int;
alter table adverplgrid add column if not exists t1 varchar(400);
alter table adverplgrid add column if not exists t2 varchar(200);
alter table adverplgrid add column if not exists t3 varchar(200);
alter table adprognose add column if not exists dogid int default 0;
create table if not exists adxrubriek (adxrubriekid serial primary key);
alter table adxrubriek add column if not exists soort int;
alter table adxrubriek add column if not exists naam varchar(200);
create table if not exists dogrid (dogid serial primary key);

-- earmarks: the balance per earmark and bank account (rekdogid) of a dossier, a bank account's
-- closing balance per year
create table if not exists adzoormerk (rekdogid int);
alter table adzoormerk add column if not exists dossierid int;
alter table adzoormerk add column if not exists bankrekeningid int;
alter table adzoormerk add column if not exists oormerk varchar(100);
alter table adzoormerk add column if not exists saldo int default 0;
create table if not exists adbanksaldo (dossierid int);
alter table adbanksaldo add column if not exists rekdogid int;
alter table adbanksaldo add column if not exists jaar int;
alter table adbanksaldo add column if not exists eindsaldo int default 0;
-- the earmarked pots of a dossier (potje) per earmark and the account they are kept on: a reading,
-- from adzoormerk's balances (the period is not kept there)
create or replace function adoormerkensaldos(p_dossierid int, p_van timestamp, p_tot timestamp)
  returns table (oormerk varchar, tegenrekening int, potje int)
  language sql stable as $$
  select z.oormerk, z.rekdogid, z.saldo from adzoormerk z where z.dossierid = p_dossierid $$;

-- the installation's working date (as VelraVexSession.WorkDate: none is today)
alter table a2database add column if not exists werkdatum timestamp;
create or replace function werkdatum() returns timestamp
  language sql stable as $$
  select coalesce((select werkdatum from a2database where werkdatum > '1900-01-01' limit 1), current_date) $$;
