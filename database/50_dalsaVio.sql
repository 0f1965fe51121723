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
