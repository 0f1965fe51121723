-- 012 ixsaZo, the KEI supervision functions (KeiFunctions, KeiMessageHelper): the system
-- certificates, the KEI objects as they are stored (wus*), the data dictionary rows that
-- KeiFunctions.AddOrUpdate writes them by, the combos, the views that select what is to be sent
-- or processed, and the procedures the code calls; columns as the code reads and writes them
-- (safe to load again).

-- T-SQL's dbo.werkmoment(): the moment work is done at
create or replace function werkmoment() returns timestamp language sql as $$ select localtimestamp $$;

-- the reports of the KEI rounds (geverslag: l4 the certificate, t3 the machine, signaalids the
-- signal) and the exceptions logged (udquerylog)
alter table geverslag add column if not exists t3 varchar;
alter table geverslag add column if not exists m2 text;
alter table geverslag add column if not exists signaalids varchar(50) default '';
alter table udquerylog add column if not exists stack text;
alter table udquerylog add column if not exists bronid int default 0;

-- ===== the system certificates (PKIo) that have access to KEI =====
create table if not exists ilsysteemcertificaat (systeemcertificaatid int primary key);
alter table ilsysteemcertificaat add column if not exists naam varchar(200);
alter table ilsysteemcertificaat add column if not exists nummer varchar(50);
alter table ilsysteemcertificaat add column if not exists administratieid int default 0;
alter table ilsysteemcertificaat add column if not exists tznotificatiesvanaf int default 0;
alter table ilsysteemcertificaat add column if not exists logfolder varchar(400) default '';
alter table ilsysteemcertificaat add column if not exists toezicht int default 0;
alter table ilsysteemcertificaat add column if not exists werkt int default 0;
alter table ilsysteemcertificaat add column if not exists automatisch int default 0;
alter table ilsysteemcertificaat add column if not exists autosyncd timestamp;
-- the outcome of the last certificate test (KeiCertificateTest)
alter table ilsysteemcertificaat add column if not exists controle timestamp;
alter table ilsysteemcertificaat add column if not exists melding varchar(250);

-- ===== the KEI objects (KeiFunctions.AddOrUpdate: insert ... output inserted.<key>, verslagid) =====
create table if not exists wuszaak (zaakid serial primary key);
alter table wuszaak add column if not exists identificatie varchar(100);
alter table wuszaak add column if not exists pkioid int;
alter table wuszaak add column if not exists statusid int default 0;
alter table wuszaak add column if not exists mutatiedatum timestamp;
alter table wuszaak add column if not exists verslagid int;
alter table wuszaak add column if not exists behandellocatie varchar(200);
alter table wuszaak add column if not exists beloningen text;
alter table wuszaak add column if not exists betrokkeneidentificatie varchar(100);
alter table wuszaak add column if not exists cbmnummer varchar(100);
alter table wuszaak add column if not exists datumaanvang varchar(50);
alter table wuszaak add column if not exists datumeinde varchar(50);
alter table wuszaak add column if not exists datumeindebepaaldeduur varchar(50);
alter table wuszaak add column if not exists datumuitspraak varchar(50);
alter table wuszaak add column if not exists gerecht text;
alter table wuszaak add column if not exists gerelateerdezaken text;
alter table wuszaak add column if not exists indicatieinstaattotbeschikkingshandelingen int;
alter table wuszaak add column if not exists indicatietaakverdeling int;
alter table wuszaak add column if not exists rekestnummer varchar(100);
alter table wuszaak add column if not exists soortmaatregel varchar(50);
alter table wuszaak add column if not exists uitvoerders text;
alter table wuszaak add column if not exists datumwijzigingbeperktbewind varchar(50);
alter table wuszaak add column if not exists grond varchar(100);
alter table wuszaak add column if not exists indicatiebeperkt int;
alter table wuszaak add column if not exists indicatieinstaatrvtebeoordelen int;
alter table wuszaak add column if not exists indicatieregister int;
alter table wuszaak add column if not exists toelichtingbeperking text;
alter table wuszaak add column if not exists datumeindeprovisioneelbewind varchar(50);
alter table wuszaak add column if not exists indicatieprovisioneel int;

create table if not exists wuspersoon (persoonid serial primary key);
alter table wuspersoon add column if not exists identificatie varchar(100);
alter table wuspersoon add column if not exists voornamen varchar(200);
alter table wuspersoon add column if not exists voorvoegsel varchar(50);
alter table wuspersoon add column if not exists achternaam varchar(200);
alter table wuspersoon add column if not exists geboortedatum varchar(50);
alter table wuspersoon add column if not exists geslacht varchar(20);
alter table wuspersoon add column if not exists adressen text;
alter table wuspersoon add column if not exists verslagid int;

-- the objects notifications are about (type: combo wussoortobject); their relations are the view wusrelaties
create table if not exists wusobject (objectid serial primary key);
alter table wusobject add column if not exists identificatie varchar(100);
alter table wusobject add column if not exists type int;
alter table wusobject add column if not exists verslagid int;
-- wusrelaties and wusbehoortbij were tables before they were views (below)
do $$ begin drop table if exists wusrelaties, wusbehoortbij; exception when wrong_object_type then null; end $$;

-- notifications (gebeurtenis: combo wusgebeurtenis, object: wusobject)
create table if not exists wusnotificatie (notificatieid serial primary key);
alter table wusnotificatie add column if not exists volgnummer int;
alter table wusnotificatie add column if not exists datumwijziging timestamp;
alter table wusnotificatie add column if not exists gebeurtenis int;
alter table wusnotificatie add column if not exists object int;
alter table wusnotificatie add column if not exists verslagid int;

-- what AddOrUpdate changed: one row per changed field, or one per new object
create table if not exists wusmutatie (mutatieid serial primary key);
alter table wusmutatie add column if not exists entiteit varchar(100);
alter table wusmutatie add column if not exists entiteitid int;
alter table wusmutatie add column if not exists veldnaam varchar(100);
alter table wusmutatie add column if not exists was varchar(260);
alter table wusmutatie add column if not exists nieuw varchar(260);
alter table wusmutatie add column if not exists verslagid int;
alter table wusmutatie add column if not exists status int default 0;
alter table wusmutatie add column if not exists volgnummer int;

-- tasks: wustaak also carries the letter (berichtid) and the action (actieid) made of it
create table if not exists wustaak (wustaakid serial primary key);
alter table wustaak add column if not exists taakid serial;
alter table wustaak add column if not exists berichtid int;
alter table wustaak add column if not exists identificatie varchar(100);
alter table wustaak add column if not exists zaak varchar(100);
alter table wustaak add column if not exists onderwerp varchar(400);
alter table wustaak add column if not exists toelichting text;
alter table wustaak add column if not exists datumaanmaak timestamp;
alter table wustaak add column if not exists datumgereed timestamp;
alter table wustaak add column if not exists formulier varchar(100);
alter table wustaak add column if not exists formuliersjabloon varchar(100);
alter table wustaak add column if not exists statusid int default 0;
alter table wustaak add column if not exists actieid int;
alter table wustaak add column if not exists verslagid int;

-- form templates and their fields
create table if not exists wussjabloon (sjabloonid serial primary key);
alter table wussjabloon add column if not exists sjabloon varchar(200);
alter table wussjabloon add column if not exists wusgroepid int default 0;
alter table wussjabloon add column if not exists sjabloonidentificatie varchar(100);
alter table wussjabloon add column if not exists formstatusid int default 0;
alter table wussjabloon add column if not exists versiedatum timestamp;
alter table wussjabloon add column if not exists versiemodel int default 0;
alter table wussjabloon add column if not exists begindatum timestamp;
alter table wussjabloon add column if not exists einddatum timestamp;
alter table wussjabloon add column if not exists taakid int default 0;
create table if not exists wusgegeven (gegevenid serial primary key);
alter table wusgegeven add column if not exists sjabloonid int;
alter table wusgegeven add column if not exists identificatie varchar(100);
alter table wusgegeven add column if not exists referentie varchar(400);
alter table wusgegeven add column if not exists tiepe varchar(50);
alter table wusgegeven add column if not exists parentgegevenid int default 0;
alter table wusgegeven add column if not exists volgnummer int default 0;
alter table wusgegeven add column if not exists alleenlezen int default 0;
alter table wusgegeven add column if not exists aansturing text;
-- the explanations of the templates' questions, by field identification
create table if not exists wustoelichting (toelichtingid serial primary key);
alter table wustoelichting add column if not exists identificatie varchar(200);
alter table wustoelichting add column if not exists toelichting text;

-- forms: as sent (identificatie, actieid) and as fetched; their values, attachments and the
-- forms available on a case (raadpleeg)
create table if not exists wusformulier (formulierid serial primary key);
alter table wusformulier add column if not exists identificatie varchar(100);
alter table wusformulier add column if not exists actieid int;
alter table wusformulier add column if not exists berichtid int;
alter table wusformulier add column if not exists volgnummer varchar(20);
alter table wusformulier add column if not exists sjabloonidentificatie varchar(100);
alter table wusformulier add column if not exists sjabloonversie int;
alter table wusformulier add column if not exists statusid int default 0;
alter table wusformulier add column if not exists signaalids varchar(50) default '';
alter table wusformulier add column if not exists behoortbij text;
alter table wusformulier add column if not exists datumingediend timestamp;
alter table wusformulier add column if not exists datumlaatstingediend timestamp;
alter table wusformulier add column if not exists toegestaneverwerking varchar(200);
alter table wusformulier add column if not exists voorgaandformulieridentificatie varchar(100);
alter table wusformulier add column if not exists bijlagen text;
alter table wusformulier add column if not exists waarden text;
alter table wusformulier add column if not exists original text;
alter table wusformulier add column if not exists mutatiedatum timestamp;
alter table wusformulier add column if not exists verslagid int;
create table if not exists wuswaarden (waardeid serial primary key);
alter table wuswaarden add column if not exists formulierid int;
alter table wuswaarden add column if not exists identificatie varchar(200);
alter table wuswaarden add column if not exists waarde text;
alter table wuswaarden add column if not exists verslagid int;
create table if not exists wusbijlagen (bijlageid serial primary key);
alter table wusbijlagen add column if not exists formulierid int;
alter table wusbijlagen add column if not exists identificatie varchar(100);
alter table wusbijlagen add column if not exists volgnummer int;
alter table wusbijlagen add column if not exists beschrijving varchar(400);
alter table wusbijlagen add column if not exists contexttype varchar(50);
alter table wusbijlagen add column if not exists bijlage text;
alter table wusbijlagen add column if not exists verslagid int;
alter table wusbijlagen add column if not exists berichtid int;
create table if not exists wusraadpleeg (raadpleegid serial primary key);
alter table wusraadpleeg add column if not exists identificatie varchar(100);
alter table wusraadpleeg add column if not exists modelversie int;
alter table wusraadpleeg add column if not exists volgnummer varchar(20);
alter table wusraadpleeg add column if not exists datumingediend timestamp;
alter table wusraadpleeg add column if not exists sjabloonidentificatie varchar(100);
alter table wusraadpleeg add column if not exists sjabloonmodelversie int;
alter table wusraadpleeg add column if not exists sjabloontitel varchar(200);
alter table wusraadpleeg add column if not exists sjabloonbegindatum timestamp;
alter table wusraadpleeg add column if not exists sjablooneinddatum timestamp;
alter table wusraadpleeg add column if not exists toegestaneverwerking varchar(200);
alter table wusraadpleeg add column if not exists verslagid int;

-- messages and decisions of KEI
create table if not exists wusbericht (berichtid serial primary key);
alter table wusbericht add column if not exists identificatie varchar(100);
alter table wusbericht add column if not exists auteur varchar(200);
alter table wusbericht add column if not exists behoortbij text;
alter table wusbericht add column if not exists bijlagen text;
alter table wusbericht add column if not exists datumverzonden timestamp;
alter table wusbericht add column if not exists geadresseerde varchar(50);
alter table wusbericht add column if not exists inantwoordop int;
alter table wusbericht add column if not exists indicatiespoed int;
alter table wusbericht add column if not exists indicatievertrouwelijk int;
alter table wusbericht add column if not exists inhoud text;
alter table wusbericht add column if not exists onderwerp varchar(400);
-- the letter made of a message is found by its messageid (wusberichtenbase gives it)
alter table wusbericht drop column if exists tkberichtid cascade;
alter table wusbericht add column if not exists verslagid int;
create table if not exists wusbeslissing (beslissingid serial primary key);
alter table wusbeslissing add column if not exists identificatie varchar(100);
alter table wusbeslissing add column if not exists behoortbij text;
alter table wusbeslissing add column if not exists beslissingsdatum timestamp;
alter table wusbeslissing add column if not exists soort varchar(100);
alter table wusbeslissing add column if not exists toegewezenbedrag numeric(12, 2);
alter table wusbeslissing add column if not exists voorwaarden text;
alter table wusbeslissing add column if not exists toelichting text;
alter table wusbeslissing add column if not exists document text;
alter table wusbeslissing add column if not exists beschikking int;
alter table wusbeslissing add column if not exists statusid int default 0;
alter table wusbeslissing add column if not exists actieid int;
alter table wusbeslissing add column if not exists berichtid int;
alter table wusbeslissing add column if not exists verslagid int;
create table if not exists wusbeschikking (beschikkingid serial primary key);
alter table wusbeschikking add column if not exists inhoud text;
alter table wusbeschikking add column if not exists bestandid int;
-- a decision's document (WusAddBeschikking): its file under the archive (inhoud), and its decision, which names it (beschikking)
alter table wusbeschikking add column if not exists beslissingid int;
alter table wusbeschikking add column if not exists volgnummer int;
alter table wusbeschikking add column if not exists identificatie varchar(100);
alter table wusbeschikking add column if not exists contexttype varchar(100);
alter table wusbeschikking add column if not exists beschrijving varchar(400);
alter table wusbeschikking add column if not exists verslagid int;
create or replace function wusbeschikking_beslissing() returns trigger language plpgsql as $$
begin
  update wusbeslissing set beschikking = new.beschikkingid where beslissingid = new.beslissingid;
  return null;
end $$;
drop trigger if exists wusbeschikking_beslissing on wusbeschikking;
create trigger wusbeschikking_beslissing after insert on wusbeschikking for each row execute function wusbeschikking_beslissing();

-- canned responses (KeiRsm) and the translation of identifications of the 2Work portal
create table if not exists wusrsm (rsmid serial primary key);
alter table wusrsm add column if not exists inveld varchar(100);
alter table wusrsm add column if not exists waarde text;
alter table wusrsm add column if not exists sjabloonidentificatie varchar(100);
create table if not exists a7wustranslate (translateid serial primary key);
alter table a7wustranslate add column if not exists databasenaam varchar(100);
alter table a7wustranslate add column if not exists kenmerk varchar(100);
alter table a7wustranslate add column if not exists hunidentificatie varchar(100);
alter table a7wustranslate add column if not exists wordtidentificatie varchar(100);

-- ===== the cases in zalviTor (rlzaak, rlzaken) and the actions and messages made for KEI =====
create table if not exists rlzaak (zaakid serial primary key);
alter table rlzaak add column if not exists zaakidentificatie varchar(100);
alter table rlzaak add column if not exists dossierid int default 0;
alter table rlzaak add column if not exists signaalids varchar(50) default '';
alter table rlzaak add column if not exists keistatusid int default 1;
alter table rlzaak add column if not exists beheerderreferentie varchar(200);
alter table rlzaak add column if not exists bhrdr_gebruikerid int default 0;
alter table rlzaak add column if not exists bhrdr_relatieid int default 0;
alter table rlzaak add column if not exists kantonid int default 0;
alter table rlzaak add column if not exists soortid int default 0;
-- with the role of the office in the case, by KEI's kind of measure (a letter's salutation)
drop view if exists rlzaken; -- its z.* takes the columns that later files add to rlzaak (80_desktop.sql's docid): made anew on a reload
create or replace view rlzaken as
  select z.*, case w.soortmaatregel when 'Curatele' then 'Curator' when 'Mentorschap' then 'Mentor' else 'Bewindvoerder' end as rol,
         z.beheerderreferentie as beheerdernaam
  from rlzaak z left join wuszaak w on w.identificatie = z.zaakidentificatie;
-- the court locations (kantons) that a case's letters come from, and the house style of an administration's letters
create table if not exists a5kanton (kantonid int primary key);
alter table a5kanton add column if not exists kanton varchar(100);
alter table a5kanton add column if not exists eerder varchar(200);
alter table a5kanton add column if not exists referentie varchar(200);
alter table a5kanton add column if not exists relatieid int default 0;
create or replace view a5kantons as select * from a5kanton;
-- a dossier's row (DossierregelDOS) with the legend of its letters (eenl1), which this schema keeps for no dossier
create or replace function dossierregeldos(int) returns table (dossierid int, eenl1 int) language sql stable as $$ select dossierid, null::int from dossier where dossierid = $1 $$;
create table if not exists berichthuisstijl (administratieid int primary key);
alter table berichthuisstijl add column if not exists stijl text;

alter table tkbericht add column if not exists kenmerk varchar(100);
alter table tkbericht add column if not exists onderwerp varchar(400);
alter table tkbericht add column if not exists berichtwijzeid int default 0;
alter table tkbericht add column if not exists stuurinfo text;
alter table tkbericht add column if not exists tekencertificaat varchar(200);
alter table tkbericht add column if not exists ondertekenddoor int default 0;
alter table tkbericht add column if not exists signaalids varchar(50) default '';
alter table tkbericht add column if not exists reactieop int default 0;
-- a message of KEI made a letter (CreateWusMessage), and what the letter is about in its dossier
alter table tkberichtdossier add column if not exists onderwerpid int default 0;
alter table tkberichtdossier add column if not exists dosid int default 0;
alter table tkberichtdossier add column if not exists schuldid int default 0;
alter table tkberichtdossier add column if not exists verplichtingid int default 0;
alter table tkberichtdossier add column if not exists relatieid int default 0;
alter table tkberichtdossier add column if not exists afspraakid int default 0;
alter table tkberichtdossier add column if not exists toelichting varchar(400);
alter table tkberichtdossier add column if not exists aktieid int;
alter table tkbericht add column if not exists hunkenmerk varchar(100) default '';
alter table tkbericht add column if not exists kopievan int default 0;
alter table tkbericht add column if not exists stijl text;
alter table tkberichtrol add column if not exists rolid int;
alter table tkberichtrol add column if not exists statusid int default 0;
alter table tkberichtcontent add column if not exists invoer text;
alter table tkberichtcontent add column if not exists inhoud text;
alter table tkactie add column if not exists actiestatus int default 0;
alter table tkactie add column if not exists lastlogid int default 0;
alter table tkactie add column if not exists signaalids varchar(50) default '';
alter table tkactie add column if not exists status__kl1 varchar(400);
alter table tkactielog add column if not exists logmeldingid int default 0;
alter table tkactielog add column if not exists toelichting text;
alter table tkactielog add column if not exists door int default 0;
alter table tkactielog add column if not exists op timestamp;
alter table tkactiedata add column if not exists sleutel varchar(200);
alter table tkactiedata add column if not exists waarde text;
alter table tkattachment add column if not exists actieid int;
alter table tkattachment add column if not exists statusid int default 0;
alter table tkattachment add column if not exists naam varchar(400);
alter table tkattachment add column if not exists memo varchar(400);
alter table tkattachment add column if not exists volgnummer int default 0;
alter table tkattachment add column if not exists identificatie varchar(100);
-- the statuses of an action (klaar 2: done)
create table if not exists intaakstatus (cid int primary key);
alter table intaakstatus add column if not exists inhoud varchar(200);
alter table intaakstatus add column if not exists klaar int default 0;
alter table intaakstatus add column if not exists specificatie varchar(200);
insert into intaakstatus (cid, inhoud, klaar) values
  (201, 'Indienen', 0), (202, 'Controleer gegevens', 0), (203, 'Ingediend', 0), (206, 'Ingetrokken', 2)
  on conflict do nothing;
-- keys that are handed out by SqlBase.GetPrimaryKey
insert into a8tabel (tabelid, tabel, laatste)
  select (select coalesce(max(tabelid), 0) + 1 from a8tabel), 'tkactielog', (select coalesce(max(actielogid), 0) from tkactielog)
  where not exists (select from a8tabel where tabel = 'tkactielog');
insert into a8tabel (tabelid, tabel, laatste)
  select (select coalesce(max(tabelid), 0) + 1 from a8tabel), 'tkberichtrol', (select coalesce(max(berichtrolid), 0) from tkberichtrol)
  where not exists (select from a8tabel where tabel = 'tkberichtrol');
insert into a8tabel (tabelid, tabel, laatste)
  select (select coalesce(max(tabelid), 0) + 1 from a8tabel), 'tkberichtdossier', (select coalesce(max(bdid), 0) from tkberichtdossier)
  where not exists (select from a8tabel where tabel = 'tkberichtdossier');

-- ===== the combos of KEI: events and kinds of object, as zalviTor numbers them =====
insert into a4combo (comboid, cid, inhoud)
  select 'wusgebeurtenis', c, i from (values (1, 'Begin'), (2, 'Start autorisatie'), (3, 'Verwijderd'), (4, 'Wijziging'),
    (5, 'Einde autorisatie'), (6, 'Einde'), (7, 'Einde digitale behandeling'), (8, 'Herstart digitale behandeling')) v(c, i)
  where not exists (select from a4combo where comboid = 'wusgebeurtenis' and cid = v.c);
insert into a4combo (comboid, cid, inhoud)
  select 'wussoortobject', c, i from (values (1, 'Taak'), (2, 'Formuliersjabloon'), (3, 'Formulier'), (4, 'Bericht'),
    (5, 'Document'), (6, 'Persoon'), (7, 'Zaak'), (8, 'Beslissing'), (9, 'Zitting')) v(c, i)
  where not exists (select from a4combo where comboid = 'wussoortobject' and cid = v.c);

-- ===== the data dictionary of the KEI objects: a8tabel, a8veld (rubriekid: 397 key, 832 KEI
-- identification, 800 text (its line breaks stored as <br>), 916 text as it is, 300 number, 301 yes/no, 703 date and time, 834 json, 308 link,
-- 310 combo) and a8tabelrelaties (links, combos and the rows that belong to an object) =====
create table if not exists a8tabelrelaties (tabelrelatieid int primary key);
alter table a8tabelrelaties add column if not exists tabelid int;
alter table a8tabelrelaties add column if not exists tabel varchar(100);
alter table a8tabelrelaties add column if not exists sleutelveld varchar(100);
alter table a8tabelrelaties add column if not exists rubriekid varchar(10);
alter table a8tabelrelaties add column if not exists naartabel varchar(100);
alter table a8tabelrelaties add column if not exists naartabelid int;
alter table a8tabelrelaties add column if not exists naarveld varchar(100);
alter table a8tabelrelaties add column if not exists bron varchar(100);

create or replace function kei_velden(p_tabel text, p_velden text) returns void language plpgsql as $$
declare t int; v text; naam text; rubriek int;
begin
  select tabelid into t from a8tabel where tabel = p_tabel;
  if t is null then
    select coalesce(max(tabelid), 0) + 1 into t from a8tabel;
    insert into a8tabel (tabelid, tabel, laatste) values (t, p_tabel, 0);
  end if;
  foreach v in array string_to_array(p_velden, ',') loop
    naam := split_part(trim(v), ':', 1);
    rubriek := split_part(trim(v), ':', 2)::int;
    if exists (select from a8veld where tabelid = t and veld = naam) then
      update a8veld set rubriekid = rubriek where tabelid = t and veld = naam;
    else
      insert into a8veld (tabelid, veld, veldnaam, rubriekid, volgnummer)
        values (t, naam, naam, rubriek, (select pg_catalog.count(*)::int + 1 from a8veld where tabelid = t));
    end if;
  end loop;
end $$;

create or replace function kei_relatie(p_tabel text, p_veld text, p_rubriekid text, p_naartabel text, p_naarveld text, p_bron text) returns void language plpgsql as $$
begin
  if not exists (select from a8tabelrelaties where tabel = p_tabel and sleutelveld = p_veld) then
    insert into a8tabelrelaties (tabelrelatieid, tabelid, tabel, sleutelveld, rubriekid, naartabel, naartabelid, naarveld, bron)
      values ((select coalesce(max(tabelrelatieid), 0) + 1 from a8tabelrelaties), (select tabelid from a8tabel where tabel = p_tabel), p_tabel, p_veld,
              p_rubriekid, p_naartabel, (select tabelid from a8tabel where tabel = p_naartabel), p_naarveld, p_bron);
  end if;
end $$;

select kei_velden('wuszaak', 'zaakid:397,identificatie:832,pkioid:300,behandellocatie:800,beloningen:834,betrokkeneidentificatie:800,'
  || 'cbmnummer:800,datumaanvang:800,datumeinde:800,datumeindebepaaldeduur:800,datumuitspraak:800,gerecht:834,gerelateerdezaken:834,'
  || 'indicatieinstaattotbeschikkingshandelingen:301,indicatietaakverdeling:301,rekestnummer:800,soortmaatregel:800,uitvoerders:834,'
  || 'datumwijzigingbeperktbewind:800,grond:800,indicatiebeperkt:301,indicatieinstaatrvtebeoordelen:301,indicatieregister:301,'
  || 'toelichtingbeperking:800,datumeindeprovisioneelbewind:800,indicatieprovisioneel:301');
select kei_velden('wuspersoon', 'persoonid:397,identificatie:832,voornamen:800,voorvoegsel:800,achternaam:800,geboortedatum:800,geslacht:800,adressen:834');
select kei_velden('wusobject', 'objectid:397,identificatie:832,type:310');
select kei_velden('wusnotificatie', 'notificatieid:397,volgnummer:300,datumwijziging:703,gebeurtenis:310,object:308');
select kei_velden('wustaak', 'taakid:397,identificatie:832,zaak:800,onderwerp:800,toelichting:800,datumaanmaak:703,datumgereed:703,formulier:800,formuliersjabloon:800');
select kei_velden('wusformulier', 'formulierid:397,identificatie:832,behoortbij:834,datumingediend:703,datumlaatstingediend:703,toegestaneverwerking:800,'
  || 'volgnummer:800,voorgaandformulieridentificatie:800,bijlagen:834,sjabloonversie:300,sjabloonidentificatie:800');
select kei_velden('wuswaarden', 'waardeid:397,formulierid:300,identificatie:800,waarde:800');
select kei_velden('wusbijlagen', 'bijlageid:397,formulierid:300,identificatie:800,volgnummer:300,beschrijving:800,contexttype:800,bijlage:834,berichtid:300');
select kei_velden('wusraadpleeg', 'raadpleegid:397,identificatie:832,modelversie:300,volgnummer:800,datumingediend:703,sjabloonidentificatie:800,'
  || 'sjabloonmodelversie:300,sjabloontitel:800,sjabloonbegindatum:703,sjablooneinddatum:703,toegestaneverwerking:800');
select kei_velden('wusbericht', 'berichtid:397,identificatie:832,auteur:800,behoortbij:834,bijlagen:834,datumverzonden:703,geadresseerde:800,'
  || 'inantwoordop:300,indicatiespoed:301,indicatievertrouwelijk:301,inhoud:916,onderwerp:800');
select kei_velden('wusbeslissing', 'beslissingid:397,identificatie:832,behoortbij:834,beslissingsdatum:703,soort:800,toegewezenbedrag:401,'
  || 'voorwaarden:800,toelichting:800,document:834');
select kei_relatie('wusobject', 'type', '310', null, null, 'wussoortobject');
select kei_relatie('wusnotificatie', 'gebeurtenis', '310', null, null, 'wusgebeurtenis');
select kei_relatie('wusnotificatie', 'object', '308', 'wusobject', 'objectid', null);
-- the values of a form are rows of wuswaarden
select kei_relatie('wuswaarden', 'formulierid', '0', 'wusformulier', 'formulierid', null);
-- and the attachments of a message or a form rows of wusbijlagen
select kei_relatie('wusbijlagen', 'berichtid', '0', 'wusbericht', 'berichtid', null);
select kei_relatie('wusbijlagen', 'formulierid', '0', 'wusformulier', 'formulierid', null);
-- and the document of a decision a row of wusbeschikking
select kei_velden('wusbeschikking', 'beschikkingid:397,beslissingid:300,volgnummer:300,identificatie:800,contexttype:800,beschrijving:800,inhoud:800');
select kei_relatie('wusbeschikking', 'beslissingid', '0', 'wusbeslissing', 'beslissingid', null);

-- a member of a json text, null when the text is no json object
create or replace function kei_json(p_json text, p_key text) returns text language plpgsql immutable as $$
begin
  return (p_json::json) ->> p_key;
exception when others then
  return null;
end $$;

-- what a form, message or decision of KEI belongs to (its case, or the form that a message answers: type 3), as each keeps it
create or replace view wusbehoortbij as
  select b.formulierid, b.berichtid, b.beslissingid, kei_json(b.behoortbij, 'identificatie')::varchar(100) as identificatie,
         kei_json(b.behoortbij, 'type')::int as type, null::varchar(100) as bb1identificatie, null::varchar(50) as bb1type
  from (select formulierid, null::int as berichtid, null::int as beslissingid, behoortbij from wusformulier
        union all select null, berichtid, null, behoortbij from wusbericht
        union all select null, null, beslissingid, behoortbij from wusbeslissing) b
  where kei_json(b.behoortbij, 'identificatie') is not null;
-- a form's relations (GetKeiFormData: the forms of its case give its template): the case of the task that asks for the
-- form, and what the stored form belongs to (1004 a case, 1 a task)
create or replace view wusrelaties as
  select o.objectid, '1004'::varchar(20) as type, t.zaak::varchar(100) as identificatie
  from wusobject o inner join wustaak t on t.formulier = o.identificatie where o.type = 3
  union
  select o.objectid, b.type::varchar(20), b.identificatie
  from wusobject o inner join wusformulier f on f.identificatie = o.identificatie inner join wusbehoortbij b on b.formulierid = f.formulierid
  where o.type = 3;
-- a form's values as one text (KeiTestForms: [{Identificatie, Waarde}], the Waarde as KEI gives a value of its field's kind),
-- kept from its rows of wuswaarden: the latest of each
create or replace function wuswaarden_formulier() returns trigger language plpgsql as $$
declare id int := case when tg_op = 'DELETE' then old.formulierid else new.formulierid end;
begin
  update wusformulier f set waarden = (select json_agg(json_build_object('Identificatie', w.identificatie, 'Waarde', json_build_object(
      case (select lower(g.tiepe) from wusgegeven g inner join wussjabloon s on s.sjabloonid = g.sjabloonid
            where s.sjabloonidentificatie = f.sjabloonidentificatie and s.versiemodel = f.sjabloonversie and g.identificatie = w.identificatie limit 1)
        when 'euro' then 'Getal' when 'getal' then 'Getal' when 'datum' then 'Datum' when 'janee' then 'Indicatie' else 'Waarde' end, w.waarde)) order by w.waardeid)
    from wuswaarden w where w.formulierid = id and w.waardeid = (select max(l.waardeid) from wuswaarden l where l.formulierid = id and l.identificatie = w.identificatie))
  where f.formulierid = id;
  return null;
end $$;
drop trigger if exists wuswaarden_formulier on wuswaarden;
create trigger wuswaarden_formulier after insert or update or delete on wuswaarden for each row execute function wuswaarden_formulier();

-- ===== what is to be sent to KEI: messages by KEI (berichtwijze 6) in the outbox, not yet sent,
-- not failed and, when they are to be signed, signed; the data of a form is under its action,
-- of a message without action under minus its berichtid =====
create or replace view berichtennaarkei as
  select distinct b.berichtid, b.inberichtid, case when b.inberichtid = -109 then -b.berichtid else a.actieid end as actieid
  from tkbericht b
  inner join tkberichtrol r on b.berichtid = r.berichtid and r.rolid = 1 and r.statusid <> 12 and r.statusid <> 15
  left join tkactielog a on (a.berichtid = b.berichtid or a.navberichtid = b.berichtid)
  where b.berichtwijzeid = 6 and b.datumtijd <= localtimestamp and coalesce(b.messageid, '') = '' and b.klaarop is null
    and coalesce(b.stuurinfo, '') = '' and not (coalesce(b.tekencertificaat, '') > '' and coalesce(b.ondertekenddoor, 0) = 0);

-- the forms to refresh (RefreshKeiForms): the forms sent under a report, by case
create or replace view wusrefreshforms as
  select f.identificatie, f.formulierid, f.verslagid, behoort.zaakidentificatie
  from wusformulier f
  cross join lateral (select coalesce(kei_json(f.behoortbij, 'identificatie'), '') as zaakidentificatie) behoort
  where f.behoortbij is not null;

-- ===== what the notifications bring in (ProcessNotifications): the latest notification of an object =====
create or replace view wuslaatstenotificatie as
  select o.objectid, o.identificatie, o.type, n.gebeurtenis, n.datumwijziging, n.volgnummer
  from wusobject o
  inner join wusnotificatie n on n.object = o.objectid
  where n.volgnummer = (select max(volgnummer) from wusnotificatie wn where wn.object = o.objectid);

-- new tasks, not yet a letter nor an action: a letter asking to submit the form (3506)
create or replace view wusnewtaskbase as
  select t.*, 3506 as inberichtid, coalesce(z.zaakid, 0) as zaakid, coalesce(z.dossierid, 0) as dossierid,
         s.sjabloonid, s.sjabloon, s.wusgroepid, t.datumgereed as indienen, ln.datumwijziging
  from wustaak t
  left join rlzaak z on z.zaakidentificatie = t.zaak
  left join wussjabloon s on s.sjabloonidentificatie = t.formuliersjabloon and s.formstatusid = 40
  left join wuslaatstenotificatie ln on ln.identificatie = t.identificatie and ln.type = 1
  where t.actieid is null and coalesce(ln.gebeurtenis, 1) in (1, 2);
-- changes to tasks that already are an action, with the letter made of the change, if any (tkbericht.messageid: a letter
-- of the task after its first, the new task's, from the change's date on)
drop view if exists wustaskbase;
create view wustaskbase as
  select t.wustaakid, t.taakid, t.identificatie, t.zaak, t.onderwerp, t.toelichting, t.datumaanmaak, t.datumgereed, t.formulier, t.formuliersjabloon,
         t.statusid, t.actieid, t.verslagid, (select max(m.berichtid) from tkbericht m where m.messageid = t.identificatie
         and m.datumtijd >= date_trunc('second', ln.datumwijziging) and m.berichtid > (select min(f.berichtid) from tkbericht f where f.messageid = t.identificatie)) as berichtid,
         3506 as inberichtid, coalesce(z.zaakid, 0) as zaakid, coalesce(z.dossierid, 0) as dossierid,
         s.sjabloonid, s.sjabloon, s.wusgroepid, t.datumgereed as indienen, ln.datumwijziging
  from wustaak t
  left join rlzaak z on z.zaakidentificatie = t.zaak
  left join wussjabloon s on s.sjabloonidentificatie = t.formuliersjabloon and s.formstatusid = 40
  inner join wuslaatstenotificatie ln on ln.identificatie = t.identificatie and ln.type = 1
  where t.actieid is not null and ln.gebeurtenis = 4;
-- decisions on a submitted report (3513: its handling, the decision's kind, as the statuses it names), on a request (3503:
-- its template, the letter that sent it, the decision's kind) and on the case itself (3800: the decision's kind, its
-- document), not yet a letter
drop view if exists wusreportdecisionbase;
create view wusreportdecisionbase as
  select b.*, 3513 as inberichtid, coalesce(z.zaakid, 0) as zaakid, coalesce(z.dossierid, 0) as dossierid, f.formulierid, f.identificatie as formulieridentificatie,
         b.statusid || ';' || b.soort as aansturing, s.sjabloon, s.sjabloon as actie, f.datumingediend
  from wusbeslissing b
  inner join wusformulier f on f.identificatie = kei_json(b.behoortbij, 'identificatie')
  inner join wussjabloon s on s.sjabloonidentificatie = f.sjabloonidentificatie and s.versiemodel = f.sjabloonversie and s.wusgroepid = 1
  left join rlzaak z on z.zaakidentificatie = kei_json(f.behoortbij, 'identificatie')
  where not exists (select from tkbericht t where t.messageid = b.identificatie);
drop view if exists wusdecisionbase;
create view wusdecisionbase as
  select b.*, 3503 as inberichtid, coalesce(z.zaakid, 0) as zaakid, coalesce(z.dossierid, 0) as dossierid, f.formulierid, f.identificatie as formulieridentificatie,
         s.sjabloon, (select min(t.berichtid) from tkbericht t where t.messageid = f.identificatie) as uitgaandberichtid, b.soort as besluit
  from wusbeslissing b
  inner join wusformulier f on f.identificatie = kei_json(b.behoortbij, 'identificatie')
  inner join wussjabloon s on s.sjabloonidentificatie = f.sjabloonidentificatie and s.versiemodel = f.sjabloonversie and s.wusgroepid <> 1
  left join rlzaak z on z.zaakidentificatie = kei_json(f.behoortbij, 'identificatie');
drop view if exists wuscasedecisionbase;
create view wuscasedecisionbase as
  select b.*, 3800 as inberichtid, z.zaakid, z.dossierid, b.soort as onderwerp, d.beschikkingid, d.inhoud as filename
  from wusbeslissing b
  inner join rlzaak z on z.zaakidentificatie = kei_json(b.behoortbij, 'identificatie')
  left join wusbeschikking d on d.beschikkingid = b.beschikking;
-- forms KEI made that zalviTor has no action or message for (3700)
create or replace view wusmissingbase as
  select f.*, 3700 as inberichtid, coalesce(z.zaakid, 0) as zaakid, coalesce(z.dossierid, 0) as dossierid, s.sjabloonid, s.sjabloon, s.wusgroepid, f.datumingediend as datumtijd
  from wusformulier f
  left join rlzaak z on z.zaakidentificatie = kei_json(f.behoortbij, 'identificatie')
  left join wussjabloon s on s.sjabloonidentificatie = f.sjabloonidentificatie and s.versiemodel = f.sjabloonversie
  where f.actieid is null and f.berichtid is null and f.datumingediend is not null;
-- messages of KEI of a case in zalviTor, with the letter made of it (tkbericht.messageid), if any
create or replace view wusberichtenbase as
  select b.*, z.zaakid, coalesce(z.dossierid, 0) as dossierid, b.datumverzonden as datumontvangen,
         b.geadresseerde as aan, coalesce(d.bedrijfid, 0) as bedrijfid, b.berichtid as wusberichtid,
         (select min(t.berichtid) from tkbericht t where t.messageid = b.identificatie) as tkberichtid,
         coalesce(k.relatieid, 0) as kanton_relatieid
  from wusbericht b
  inner join rlzaak z on z.zaakidentificatie = kei_json(b.behoortbij, 'identificatie')
  left join dossier d on d.dossierid = z.dossierid
  left join a5kanton k on k.kantonid = z.kantonid;
-- tasks (3920), decisions (3940) and forms (3930) that KEI ended, removed or stopped, while
-- they still are an action in zalviTor
create or replace view wusendobjects as
  select 3920 as inberichtid, t.taakid as elementid, t.actieid, ln.gebeurtenis, ln.datumwijziging
  from wustaak t inner join wuslaatstenotificatie ln on ln.identificatie = t.identificatie and ln.type = 1
  where ln.gebeurtenis in (3, 5, 6, 7) and coalesce(t.statusid, 0) <> ln.gebeurtenis
  union all
  select 3940, b.beslissingid, b.actieid, ln.gebeurtenis, ln.datumwijziging
  from wusbeslissing b inner join wuslaatstenotificatie ln on ln.identificatie = b.identificatie and ln.type = 8
  where ln.gebeurtenis in (3, 5, 6, 7) and coalesce(b.statusid, 0) <> ln.gebeurtenis
  union all
  select 3930, f.formulierid, f.actieid, ln.gebeurtenis, ln.datumwijziging
  from wusformulier f inner join wuslaatstenotificatie ln on ln.identificatie = f.identificatie and ln.type = 3
  where ln.gebeurtenis in (3, 5, 6, 7) and coalesce(f.statusid, 0) <> ln.gebeurtenis;

-- ===== the procedures the code calls after its work; zalviTor's own signalling of cases,
-- actions and templates, which has nothing to signal in this schema =====
create or replace function rlzaaksignalen() returns void language sql as $$ select $$;
create or replace function actiesignalen() returns void language sql as $$ select $$;
create or replace function setwussettings() returns void language sql as $$ select $$;
-- these two take SqlBase's key/value table (ParamKey, ParamValue), which PostgreSQL gets as jsonb
create or replace function wusherstelforms("Parameters" jsonb) returns void language sql as $$ select $$;
create or replace function wustemnietgelijkaannaarongelijkaan("Parameters" jsonb) returns void language sql as $$ select $$;

-- ===== what the other KEI functions read (ProcessKeiNotifications, HaalOntbrekendebijlages, CancelKeiRequest,
-- controleerbijlage, ControleerOntbrekendeObjecten, KeiTestForms, Sendrsm2kei) =====
alter table dossier add column if not exists kenmerk varchar(100);
alter table dossier add column if not exists beheerder__kh1 varchar(200);
create table if not exists inonderwerp (onderwerpid int primary key);
alter table inonderwerp add column if not exists onderwerp varchar(200);
alter table ilgebruiker add column if not exists handtekening text;
alter table ilgebruiker add column if not exists toestel varchar(50);
-- an attachment saved as a file: the file's table (gebestand 1125, tkattachment 633) and row
alter table wusbijlagen add column if not exists tabelid int;
alter table wusbijlagen add column if not exists attachmentid int;
alter table tkactie add column if not exists actie varchar(400);
alter table tkactie add column if not exists taakid int default 0;
-- the kinds of task (an action's taakid): its short subject and its lead time
create table if not exists intaak (taakid int primary key);
alter table intaak add column if not exists taakkort varchar(200);
alter table intaak add column if not exists aantaleerder int default 0;
alter table intaak add column if not exists eenheideerder int default 0;
-- the files of a dossier (tabelid 100), an action (586) or another row (keyid)
create table if not exists gebestand (gebestandid serial primary key);
alter table gebestand add column if not exists bestandsnaam varchar(400);
alter table gebestand add column if not exists toelichting varchar(400);
alter table gebestand add column if not exists tabelid int;
alter table gebestand add column if not exists keyid int;
alter table gebestand add column if not exists soortid int default 0;
-- test forms (KeiTestForms): the values of a message's form by field, and the test ranges of Sendrsm2kei
create table if not exists tkformulierdata (tkformdataid serial primary key);
alter table tkformulierdata add column if not exists actieid int;
alter table tkformulierdata add column if not exists berichtid int;
alter table tkformulierdata add column if not exists tiepeid int;
alter table tkformulierdata add column if not exists identificatie varchar(200);
alter table tkformulierdata add column if not exists regel int default 0;
alter table tkformulierdata add column if not exists tekst text;
alter table tkformulierdata add column if not exists memo text;
alter table tkformulierdata add column if not exists getal numeric;
alter table tkformulierdata add column if not exists bedrag numeric(12, 2);
alter table tkformulierdata add column if not exists datum timestamp;
alter table tkbericht add column if not exists attachments int default 0;
alter table wusrsm add column if not exists testscript text;
create table if not exists wustestrange (testrangeid serial primary key);
alter table wustestrange add column if not exists beginvolgnummer int;
alter table wustestrange add column if not exists eindvolgnummer int;
-- a new task of KEI made an action (VerwerkWusOpdracht), with its administrator, and a notice to its user (ReportNewInfo)
alter table tkactie add column if not exists actiesoortid int default 0;
alter table tkactie add column if not exists stapid int default 0;
alter table tkactie add column if not exists procstapid int default 0;
alter table tkactie add column if not exists klantid int default 0;
alter table tkactie add column if not exists start timestamp;
alter table tkactie add column if not exists streefeind timestamp;
alter table tkactie add column if not exists bijnietid int default 0;
alter table tkactie add column if not exists pagina varchar(200);
alter table tkactie add column if not exists onderwerpid int default 0;
alter table tkactie add column if not exists telaatdatum timestamp;
alter table tkactie add column if not exists streefeindformat varchar(20);
alter table tkactie add column if not exists streefeindsort varchar(20);
alter table tkactie add column if not exists actiekort varchar(200);
alter table tkactie add column if not exists zaakid int default 0;
alter table tkactie add column if not exists periodevan varchar(20);
alter table tkactie add column if not exists periodetot varchar(20);
alter table tkactie add column if not exists indienenvanaf timestamp;
alter table tkactie add column if not exists sjabloonid int default 0;
alter table tkbetrokken add column if not exists stapid int default 0;
alter table tkbetrokken add column if not exists relatieid int default 0;
alter table tkbetrokken add column if not exists werkzaamid int default 0;
alter table tkbetrokken add column if not exists gebruikerid int default 0;
alter table tkbetrokken add column if not exists rolid varchar(5);
alter table ilgebruiker add column if not exists groepid int default 0;
alter table ilgebruiker add column if not exists eigeninvoeralsnieuw int default 0;
create table if not exists tkvernieuwd (nieuwid serial primary key);
alter table tkvernieuwd add column if not exists knop int;
alter table tkvernieuwd add column if not exists soortid int;
alter table tkvernieuwd add column if not exists gebruikerid int;
alter table tkvernieuwd add column if not exists beheerform varchar(100);
alter table tkvernieuwd add column if not exists id int;
alter table tkvernieuwd add column if not exists toelichting varchar(400);
alter table tkvernieuwd add column if not exists zoomveld varchar(400);
alter table tkvernieuwd add column if not exists op timestamp;
alter table tkvernieuwd add column if not exists door int;
-- forms with an action that KEI changed after the action's last log: logged on the action, its status kept (3950)
create or replace view wusformulierbehandelstatus as
  select 3950 as inberichtid, f.formulierid, f.actieid, 0 as newstatusid, c.inhoud as beschrijving, ln.datumwijziging,
         ln.gebeurtenis as statusid, '' as uitvoeren
  from wusformulier f
  inner join wuslaatstenotificatie ln on ln.identificatie = f.identificatie and ln.type = 3
  left join a4combo c on c.comboid = 'wusgebeurtenis' and c.cid = ln.gebeurtenis
  where ln.gebeurtenis not in (3, 5, 6, 7)
    and not exists (select from tkactielog l where l.actieid = f.actieid and l.op >= ln.datumwijziging);
-- objects that KEI notified and zalviTor has not stored, with the administration of the round's certificate
create or replace view wusontbrekendeobjecten as
  select o.objectid, o.identificatie, o.type, c.inhoud as typetxt, ln.gebeurtenis, ln.volgnummer, o.verslagid,
         coalesce(s.administratieid, 0) as bedrijfid
  from wusobject o
  inner join wuslaatstenotificatie ln on ln.objectid = o.objectid
  left join a4combo c on c.comboid = 'wussoortobject' and c.cid = o.type
  left join geverslag v on v.verslagid = o.verslagid
  left join ilsysteemcertificaat s on s.systeemcertificaatid = v.l4
  where ln.gebeurtenis not in (3, 5, 6, 7)
    and case o.type when 1 then not exists (select from wustaak t where t.identificatie = o.identificatie)
                    when 3 then not exists (select from wusformulier f where f.identificatie = o.identificatie)
                    when 4 then not exists (select from wusbericht b where b.identificatie = o.identificatie)
                    when 7 then not exists (select from wuszaak z where z.identificatie = o.identificatie)
                    when 8 then not exists (select from wusbeslissing b where b.identificatie = o.identificatie)
                    else false end;
