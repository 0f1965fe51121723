-- 012 ixsaZo, start-up and eval modules: what Initialization (start-up, login), DossierFunctions
-- (deleting a dossier, journals), DocumentManagement, PostCodeFunctions, BankingFunctions and
-- ReportPlugin read and write, columns as the code uses them (safe to load again).

-- ===== Initialization: start-up (SystemDefaults) =====
-- the company names: "bralenex" as the first one marks a 2show database
create table if not exists ilbedrijf (bedrijfid int primary key);
alter table ilbedrijf add column if not exists bedrijf varchar(100);

-- ===== Initialization: property defaults and base data (RegisterSystemVerbs, ComSystemDefaults) =====
create table if not exists a4property (propertyid serial primary key);
alter table a4property add column if not exists component varchar(100);
alter table a4property add column if not exists property varchar(100);
alter table a4property add column if not exists standaardwaarde varchar(400);
alter table a4property add column if not exists tiepe int default 0;
alter table a4property add column if not exists setting int default 0;
create table if not exists bestandsformaten (extensie varchar(20) primary key);
alter table bestandsformaten add column if not exists soort int default 0;
alter table bestandsformaten add column if not exists viewer int default 0;
alter table bestandsformaten add column if not exists mime varchar(100);
alter table bestandsformaten add column if not exists inhoud varchar(100);
alter table bestandsformaten add column if not exists beschrijving varchar(200);
alter table bestandsformaten add column if not exists subviewer int;
alter table bestandsformaten add column if not exists vanuitscan int;
create table if not exists a9faseringen (faseringid int primary key);
alter table a9faseringen add column if not exists faseid int;
alter table a9faseringen add column if not exists fase varchar(100);
alter table a9faseringen add column if not exists onderwerpid int default 0;
alter table a9faseringen add column if not exists onderwerp varchar(100);
alter table a9faseringen add column if not exists modelid int default 0;
alter table a9faseringen add column if not exists model varchar(100);
alter table a9faseringen add column if not exists groep varchar(100);
alter table a9faseringen add column if not exists tabbladen varchar(400);
alter table a9faseringen add column if not exists modellayer varchar(100);
alter table a9faseringen add column if not exists icon varchar(100);
alter table a9faseringen add column if not exists nieuwcertificaat varchar(100);
alter table a9faseringen add column if not exists beheercertificaat varchar(100);
alter table a9faseringen add column if not exists magnieuw int default 0;
alter table a9faseringen add column if not exists locatieid int default 0;
create table if not exists dmxstopwoord (stopwoord varchar(100) primary key);

-- ===== Initialization: login (LoginByUserName, UserSettings) =====
create table if not exists ilgebruiker (gebruikerid serial primary key);
alter table ilgebruiker add column if not exists gebruiker varchar(100);
alter table ilgebruiker add column if not exists aanmeldnaam varchar(100);
alter table ilgebruiker add column if not exists afkorting varchar(20);
alter table ilgebruiker add column if not exists geblokkeerd int default 0;
alter table ilgebruiker add column if not exists bedrijfid int default 0;
alter table ilgebruiker add column if not exists beheernivo int default 0;
alter table ilgebruiker add column if not exists briefafkorting varchar(20);
create table if not exists ilaangemeld (gebruikerid int primary key);
alter table ilaangemeld add column if not exists computer varchar(100);
alter table ilaangemeld add column if not exists terminal varchar(100);
alter table ilaangemeld add column if not exists versie varchar(50);
alter table ilaangemeld add column if not exists aanmeldnaam varchar(100);
alter table ilaangemeld add column if not exists hwnd int default 0;
alter table ilaangemeld add column if not exists "database" varchar(100);
alter table ilaangemeld add column if not exists respons varchar(20);
alter table ilaangemeld add column if not exists gebruik varchar(20);
create table if not exists newerkplek (werkplekid serial primary key);
alter table newerkplek add column if not exists computernaam varchar(100);
alter table newerkplek add column if not exists terminalnaam varchar(100);
alter table newerkplek add column if not exists versie varchar(50);
alter table newerkplek add column if not exists laatsteinlog timestamp;
alter table newerkplek add column if not exists inlogdoor varchar(100);
alter table newerkplek add column if not exists monitorinfo text;
alter table newerkplek add column if not exists werkplek varchar(200);
create table if not exists udvensterpositie (vensterpositieid serial primary key);
alter table udvensterpositie add column if not exists werkplekid int;
create table if not exists uduserlog (sessieid serial primary key);
alter table uduserlog add column if not exists gebruikerid int;
alter table uduserlog add column if not exists bedrijfid int default 0;
alter table uduserlog add column if not exists computer varchar(200);
alter table uduserlog add column if not exists starttijd timestamp;
alter table uduserlog add column if not exists eindtijd timestamp;
alter table uduserlog add column if not exists aanmeldnaam varchar(100);
alter table uduserlog add column if not exists "database" varchar(100);
create table if not exists a5handeling (handelingid int primary key);
alter table a5handeling add column if not exists handeling varchar(100);
alter table a5handeling add column if not exists certificaat varchar(100);
create table if not exists ilcertificaat (certificaatid serial primary key);
alter table ilcertificaat add column if not exists gebruikerid int;
alter table ilcertificaat add column if not exists certificaat varchar(100);
create table if not exists udschermlayout (schermlayoutid serial primary key);
alter table udschermlayout add column if not exists formlayoutid int;
alter table udschermlayout add column if not exists titel varchar(200);
alter table udschermlayout add column if not exists layout text;
alter table udschermlayout add column if not exists subtitel varchar(200);
alter table udschermlayout add column if not exists op timestamp;
alter table udschermlayout add column if not exists gebruikerid int default 0;
alter table udschermlayout add column if not exists referentie varchar(200);
alter table udschermlayout add column if not exists actief int default 1;
create table if not exists gepending (pendingid serial primary key);
alter table gepending add column if not exists serviceid int;
alter table gepending add column if not exists gebruikerid int;
create table if not exists ilmailaccount (mailaccountid int primary key);
alter table ilmailaccount add column if not exists soortid int default 0;
create table if not exists ilmail (mailid serial primary key);
alter table ilmail add column if not exists mailaccountid int;
alter table ilmail add column if not exists gebruikerid int;
create table if not exists udsetting (settingid serial primary key);
alter table udsetting add column if not exists betreft varchar(100);
alter table udsetting add column if not exists gebruikerid int;
alter table udsetting add column if not exists json text;
-- the user's settings (UserSettings): his saved focus (users' ids), the views made temp tables
-- per user (a8view tijdelijk 60, CreateMyTables) with their indexes, his relations (relaties),
-- his dossiers (the function dossiers, view 860: #dossiers), the members of households, the help
alter table ilgebruiker add column if not exists focusids varchar(400);
alter table a8index add column if not exists viewid int default 0;
alter table dossier add column if not exists klantid int default 0;
alter table dossier add column if not exists beheerder varchar(100);
alter table dossier add column if not exists beheerderid int default 0;
alter table dossier add column if not exists beheerder2id int default 0;
alter table dossier add column if not exists ondersteuningid int default 0;
alter table dossier add column if not exists certificaat varchar(100) default 'Iedereen';
alter table dossier add column if not exists faseringid int default 0;
alter table dossier add column if not exists rubriekid int default 0;
alter table dossier add column if not exists computermap varchar(400) default '';
alter table a9faseringen add column if not exists groepid int default 0;
create table if not exists rlatie (relatieid int primary key);
alter table rlatie add column if not exists relatie varchar(200) default '';
do $$ declare c text; begin
  foreach c in array array['officielenaam varchar(200)', 'aardid int default 0', 'afgeslotenid int default 0', 'vertrouwelijk int default 0',
    'gebruikerid int', 'bedrijfid int', 'foto varchar(400)', 'plaats varchar(100)', 'correspondentie varchar(400)', 'ingeschreven varchar(400)',
    'correspondentieid int default 0', 'telefoonid int', 'bankrekeningid int default 0', 'organisatieid int', 'persoonid int'] loop
    execute 'alter table rlatie add column if not exists ' || c;
  end loop;
end $$;
create table if not exists rlorganisatie (relatieid int primary key);
alter table rlorganisatie add column if not exists keten varchar(100) default '';
create or replace function relaties(p_gebruikerid int)
returns table (relatieid int, relatie varchar, officielenaam varchar, aard varchar, keten varchar, telefoon varchar, rekeningnummer varchar,
  foto varchar, gebruikerid int, bedrijfid int, aardid int, afgeslotenid int, vertrouwelijk int, plaats varchar, correspondentie varchar,
  ingeschreven varchar, correspondentieid int, telefoonid int, bankrekeningid int, organisatieid int, persoonid int)
language plpgsql stable as $$
begin
  return query select r.relatieid, r.relatie, r.officielenaam,
    (case r.aardid when 0 then 'persoon' when 1 then 'huishouden' when 2 then 'organisatie' else '' end)::varchar, o.keten,
    n.nummer, b.rekeningnummer, r.foto, r.gebruikerid, r.bedrijfid, r.aardid, r.afgeslotenid, r.vertrouwelijk, r.plaats,
    r.correspondentie, r.ingeschreven, r.correspondentieid, r.telefoonid, r.bankrekeningid, r.organisatieid, r.persoonid
  from rlatie r left join rlorganisatie o on o.relatieid = r.relatieid left join rlnummer n on n.nummerid = r.telefoonid
    left join rlbankrekening b on b.bankrekeningid = r.bankrekeningid;
end $$;
create or replace function dossiers(p_gebruikerid int)
returns table (dossierid int, dossier varchar, groep_srt varchar, modelid int, opbouw varchar, certificaat varchar, groep varchar, icon varchar,
  onderwerp varchar, faseid int, fase varchar, faseringid int, fase_ varchar, beheerder2id int, bedrijfid int, trefwoorden varchar, plaats varchar,
  ingeschreven varchar, ingeschrevenid int, telefoonid int, correspondentieid int, telefoon varchar, correspondentie varchar, beheerder varchar,
  ondersteuning varchar, clientaard int, klant varchar, klantids varchar, klantid int, beheerderid int, ondersteuningid int, bedrijf varchar,
  groepid int, computermap varchar, locatieid int, afgesloten timestamp, onderhanden int, procesid int, onderwerpid int)
language plpgsql stable as $$
begin
  return query select d.dossierid, d.dossier, f.groep, f.modelid, f.model, d.certificaat, f.groep, f.icon, f.onderwerp, f.faseid, f.fase,
    d.faseringid, concat_ws(' ', f.onderwerp, f.fase)::varchar, d.beheerder2id, d.bedrijfid, null::varchar, k.plaats, k.ingeschreven, null::int,
    k.telefoonid, k.correspondentieid, k.telefoon, k.correspondentie, d.beheerder, o.gebruiker, k.aardid, k.relatie, d.klantid::varchar,
    d.klantid, d.beheerderid, d.ondersteuningid, c.bedrijf, f.groepid, d.computermap, f.locatieid, null::timestamp,
    (case when f.faseid = 9 then 0 else 1 end), null::int, coalesce(f.onderwerpid, d.onderwerpid)
  from dossier d left join a9faseringen f on f.faseringid = d.faseringid left join relaties(p_gebruikerid) k on k.relatieid = d.klantid
    left join ilgebruiker o on o.gebruikerid = d.ondersteuningid left join ilbedrijf c on c.bedrijfid = d.bedrijfid
  where coalesce(d.certificaat, 'Iedereen') in (select 'Iedereen' union select i.certificaat from ilcertificaat i where i.gebruikerid = p_gebruikerid);
end $$;
insert into a8view (viewid, naam, serie, tijdelijk, "database", list, sqlserver)
  select 860, 'dossiers', 0, 60, 'data', 'dossiers', pg_get_functiondef('dossiers(int)'::regprocedure) where not exists (select from a8view where viewid = 860);
insert into a8index (indexid, tabelid, viewid, indexnummer, uniek, velden) select 860, 0, 860, 1, 1, 'dossierid' where not exists (select from a8index where indexid = 860);
create table if not exists ledenhuishouden (id bigserial primary key, huishoudid int, klantid int, persoon varchar(200));
create table if not exists ishelp (helpid int primary key, layoutids varchar(400), volgnummer int default 0, tonenals text);

-- ===== DossierFunctions: a dossier and the rows that hang on it (DeleteDossier) =====
alter table dossier add column if not exists referentie varchar(100);
create table if not exists tkafspraak (afspraakid int primary key);
alter table tkafspraak add column if not exists dossierid int default 0;
alter table tkafspraak add column if not exists afspraak text;
alter table tkafspraak add column if not exists soortafspraak varchar(100);
alter table tkafspraak add column if not exists startdatum timestamp;
alter table tkafspraak add column if not exists starttijd timestamp;
alter table tkafspraak add column if not exists eindtijd timestamp;
alter table tkafspraak add column if not exists verslag text;
create table if not exists tkagenda (agendaid serial primary key);
alter table tkagenda add column if not exists afspraakid int;
alter table tkagenda add column if not exists dossierid int;
create table if not exists tkactie (actieid int primary key);
alter table tkactie add column if not exists dossierid int default 0;
alter table tkactie add column if not exists procid int default 0;
create table if not exists tkbetrokken (betrokkenid serial primary key);
alter table tkbetrokken add column if not exists afspraakid int default 0;
alter table tkbetrokken add column if not exists actieid int default 0;
alter table tkbetrokken add column if not exists statusid int default 0;
alter table tkbetrokken add column if not exists naam varchar(200);
create table if not exists tkactielog (actielogid serial primary key);
alter table tkactielog add column if not exists actieid int;
alter table tkactielog add column if not exists berichtid int;
alter table tkactielog add column if not exists navberichtid int default 0;
create table if not exists tkactiedata (actiedataid serial primary key);
alter table tkactiedata add column if not exists actieid int;
create table if not exists tkprocedure (procid int primary key);
alter table tkprocedure add column if not exists procedureid int default 0;
alter table tkprocedure add column if not exists dossierid int default 0;
create table if not exists tktoken (tokenid serial primary key);
alter table tktoken add column if not exists id int;
create table if not exists tktaak (taakid int primary key);
alter table tktaak add column if not exists dossierid int;
create table if not exists tktaakdata (taakdataid serial primary key);
alter table tktaakdata add column if not exists taakid int;
alter table tktaakdata add column if not exists dossierid int;
create table if not exists tktelefoon (telefoonid int primary key);
alter table tktelefoon add column if not exists dossierid int;
alter table tktelefoon add column if not exists op timestamp;
alter table tktelefoon add column if not exists nummer varchar(50);
alter table tktelefoon add column if not exists relatie varchar(200);
alter table tktelefoon add column if not exists door int;
alter table tktelefoon add column if not exists verslag text;
create table if not exists tktelefoonverwerkt (telefoonverwerktid serial primary key);
alter table tktelefoonverwerkt add column if not exists telefoonid int;
create table if not exists tkmemo (memoid serial primary key);
alter table tkmemo add column if not exists dossierid int;
alter table tkmemo add column if not exists berichtid int;
create table if not exists tktoewijzing (toewijzingid serial primary key);
alter table tktoewijzing add column if not exists dossierid int;
alter table tktoewijzing add column if not exists berichtid int;
create table if not exists mgcommunicatie (mgcommunicatieid int primary key);
alter table mgcommunicatie add column if not exists dossierid int;
alter table mgcommunicatie add column if not exists tosync int default 0;
create table if not exists mglook (mglookid serial primary key);
alter table mglook add column if not exists mgcommunicatieid int;
alter table mglook add column if not exists tosyncsub int default 0;
create table if not exists adverplgrid (verplgridid serial primary key);
alter table adverplgrid add column if not exists verplichtingid int;
alter table adverplgrid add column if not exists l1 int default 0;
alter table adverplgrid add column if not exists l2 int default 0;
alter table adverplgrid add column if not exists l3 int default 0;
create table if not exists adinstelling (instellingid int primary key);
alter table adinstelling add column if not exists dossierid int;
create table if not exists adinstellingsregel (instellingsregelid serial primary key);
alter table adinstellingsregel add column if not exists instellingid int;
create table if not exists adbankpostoormerk (bankpostoormerkid serial primary key);
alter table adbankpostoormerk add column if not exists boekregelid int;
create table if not exists adafschriftbron (afschriftbronid serial primary key);
alter table adafschriftbron add column if not exists afschriftid int;
create table if not exists adschuldlog (schuldlogid serial primary key);
alter table adschuldlog add column if not exists schuldid int;
alter table dodata add column if not exists m5 varchar(400);
create table if not exists dogrid (dogid serial primary key);
alter table dogrid add column if not exists dossierid int;
alter table dogrid add column if not exists gridid int;
alter table dogrid add column if not exists regel int;
alter table dogrid add column if not exists l1 int;
alter table dogrid add column if not exists l9 int;
create table if not exists dolink (linkid serial primary key);
alter table dolink add column if not exists vanuitid int;
alter table dolink add column if not exists ankerid int;
alter table dolink add column if not exists id int;
create table if not exists doovergenomen (overgenomenid serial primary key);
alter table doovergenomen add column if not exists dossierid int;
alter table doovergenomen add column if not exists nieuwdossier int default 0;
alter table doovergenomen add column if not exists duur int default 0;
create table if not exists udbureaublad (bureaubladid serial primary key);
alter table udbureaublad add column if not exists kindid int;
alter table udbureaublad add column if not exists id int;
create table if not exists uduserbutton (userbuttonid serial primary key);
alter table uduserbutton add column if not exists kindid int;
alter table uduserbutton add column if not exists id int;
create table if not exists wscache (cacheid serial primary key);
alter table wscache add column if not exists content varchar(200);
create table if not exists dobetrokken (betrokkenid serial primary key);
alter table dobetrokken add column if not exists dossierid int;
alter table dobetrokken add column if not exists rolid int;
alter table dobetrokken add column if not exists modelid int;
alter table dobetrokken add column if not exists vandaag int default 0;
alter table dobetrokken add column if not exists gebruikerid int;
-- the other tables of a dossier: only their dossierid counts here
do $$
declare t text;
begin
  foreach t in array array['doznummer', 'doversie', 'document', 'dotarief', 'uddoslog', 'adpatroon', 'tknotitie',
                           'tkverzamel', 'adbanksaldo', 'adzverantwoording', 'adinventaris', 'adoormerk', 'adverdeling',
                           'advermtoeslag', 'adverzekering', 'adzbudgetplan', 'adzbusiness', 'adzomzet', 'adzposten',
                           'dorapportage', 'dozaansluiting', 'mgbudgetpost', 'mgdoelstelling', 'mginventarisatie',
                           'mgvolledig', 'mgwerkafspraak', 'tktermijn'] loop
    execute pg_catalog.format('create table if not exists %I (dossierid int)', t);
  end loop;
end $$;

-- ===== DossierFunctions: messages of a dossier (DeleteFromBericht) =====
create table if not exists tkbericht (berichtid int primary key);
alter table tkbericht add column if not exists mailuid varchar(200);
alter table tkbericht add column if not exists inuit int default 0;
alter table tkbericht add column if not exists inberichtid int default 0;
alter table tkbericht add column if not exists toestand int default 0;
alter table tkbericht add column if not exists datumtijd timestamp;
alter table tkbericht add column if not exists messageid varchar(400);
alter table tkbericht add column if not exists klaarop timestamp;
alter table tkbericht add column if not exists klaardoor int default 0;
create table if not exists tkberichtdossier (bdid serial primary key);
alter table tkberichtdossier add column if not exists berichtid int;
alter table tkberichtdossier add column if not exists dossierid int;
create table if not exists inbericht (berichtid int primary key);
alter table inbericht add column if not exists afhandeling varchar(20);
create table if not exists tkattachment (attachmentid serial primary key);
alter table tkattachment add column if not exists berichtid int;
alter table tkattachment add column if not exists attachment varchar(400);
alter table tkattachment add column if not exists contenttype varchar(100);
create table if not exists tkberichtrol (berichtrolid serial primary key);
alter table tkberichtrol add column if not exists berichtid int;
alter table tkberichtrol add column if not exists mailuid varchar(200);
alter table tkberichtrol add column if not exists mailaccountid int;
alter table tkberichtrol add column if not exists bevestigd int default 0;
create table if not exists tkberichtdata (berichtdataid serial primary key);
alter table tkberichtdata add column if not exists berichtid int;
create table if not exists tkberichtcontent (berichtcontentid serial primary key);
alter table tkberichtcontent add column if not exists berichtid int;
create table if not exists dmprognose (dmprognoseid serial primary key);
alter table dmprognose add column if not exists berichtid int default 0;
create table if not exists wustaak (wustaakid serial primary key);
alter table wustaak add column if not exists berichtid int;
create table if not exists udmailsync (mailsyncid serial primary key);
alter table udmailsync add column if not exists messageid varchar(400);
alter table udmailsync add column if not exists mailuid varchar(200);
alter table udmailsync add column if not exists mailaccountid int;
alter table udmailsync add column if not exists isfolder int;
alter table udmailsync add column if not exists naarfolder int;

-- ===== DossierFunctions: journals (VerwijderJournaliseringWhere, VerwerkEigenBoekstuk) =====
alter table adverplichting add column if not exists gridid int default 0;
alter table adverplichting add column if not exists betaalwijzeid int default 0;
alter table adverplichting add column if not exists tekst1 varchar(200);
alter table adverplichting add column if not exists tegenrekening int default 0;
alter table adverplichting add column if not exists datum timestamp;
alter table adverplichting add column if not exists datum2 timestamp;
alter table adverplichting add column if not exists eerstekeer timestamp;
alter table adverplichting add column if not exists hek varchar(200);
alter table adverplichting add column if not exists factuurid int default 0;
alter table adverplichting add column if not exists aantal int default 0;
alter table adverplichting add column if not exists aantal2 int default 0;
alter table adverplichting add column if not exists bedrag int default 0;
alter table adverplichting add column if not exists tegenrekeningid int default 0;
alter table adverplichting add column if not exists voorrangid int default 0;
alter table adprognose add column if not exists basisbedrag int default 0;
alter table adprognose add column if not exists factuurid int default 0;
alter table adprognose add column if not exists plandatum timestamp;
alter table adprognose add column if not exists overmaken timestamp;
alter table adprognose add column if not exists betaalomschrijvingkt1 varchar(400);
alter table adprognose add column if not exists oormerk varchar(100);
alter table adprognose add column if not exists betaalrunid int default 0;
alter table adprognose add column if not exists foutcode int default 0;
alter table adprognose add column if not exists verklaring varchar(400);
alter table adprognose add column if not exists betaalkenmerk varchar(200);
alter table adprognose add column if not exists betaalwijzeid int default 0;
alter table adprognose add column if not exists prioriteit int default 0;
alter table adprognose add column if not exists pgbid int default 0;
alter table adprognose add column if not exists op timestamp;
alter table adprognose add column if not exists door int default 0;
alter table adprognose add column if not exists betaaladviesid int default 0;
alter table adprognose add column if not exists betalen int default 0;
alter table adprognose add column if not exists uitvoering timestamp;
alter table adprognose add column if not exists betaalbestandid int default 0;
alter table adboekregel add column if not exists verwerking int default 0;
alter table adboekregel add column if not exists verwerktbedrag int default 0;
alter table adboekregel add column if not exists verwerkteposten int default 0;
create table if not exists adjournaal (journaalid int primary key);
alter table adjournaal add column if not exists journaalsoortid int default 0;
alter table adjournaal add column if not exists boekjaar int;
alter table adjournaal add column if not exists periode int;
alter table adjournaal add column if not exists omschrijving varchar(400);
alter table adjournaal add column if not exists prognoseid int default 0;
alter table adjournaal add column if not exists boekregelid int default 0;
alter table adjournaal add column if not exists dossierid int default 0;
alter table adjournaal add column if not exists dogid int default 0;
alter table adjournaal add column if not exists inventarisid int default 0;
alter table adjournaal add column if not exists verplichtingid int default 0;
alter table adjournaal add column if not exists clusterid int default 0;
create table if not exists adjournaalpost (journaalpostid serial primary key);
alter table adjournaalpost add column if not exists journaalid int;
alter table adjournaalpost add column if not exists rekeningid int;
alter table adjournaalpost add column if not exists debet int default 0;
alter table adjournaalpost add column if not exists credit int default 0;
-- bijverwijderen: SQL run when a journal of the kind is removed ([+prognoseid], [+dogid], ...)
create table if not exists adxjournaalsoort (journaalsoortid int primary key);
alter table adxjournaalsoort add column if not exists journaalsoort varchar(100);
alter table adxjournaalsoort add column if not exists bijverwijderen text default '';
-- the ledger accounts of a dossier, soort being the kind (160 creditors, 180, 220, 231, ...)
create table if not exists adxgrootboek (rekeningid serial primary key);
alter table adxgrootboek add column if not exists dossierid int;
alter table adxgrootboek add column if not exists soort int default 0;
alter table adxgrootboek add column if not exists matrixid int default 0;
alter table adxgrootboek add column if not exists afschrijvenin int default 0;
-- what the journals of one kind booked per bank line: the amount debited and the forecast
create or replace function adjournaalboeking(int)
  returns table (boekregelid int, bedrag int, prognoseid int)
  language sql stable as $$
    select j.boekregelid, sum(p.debet)::int, max(j.prognoseid)
    from adjournaal j inner join adjournaalpost p on p.journaalid = j.journaalid
    where j.journaalsoortid = $1 and coalesce(j.boekregelid, 0) > 0
    group by j.boekregelid
  $$;

-- ===== DocumentManagement: stored documents, paper clips, 2show templates, codes =====
create table if not exists dmbestand (bestandid int primary key);
alter table dmbestand add column if not exists referentie varchar(400);
alter table dmbestand add column if not exists bron int default 0;
alter table dmbestand add column if not exists identificatie varchar(400);
alter table dmbestand add column if not exists op timestamp;
alter table dmbestand add column if not exists door int;
alter table dmbestand add column if not exists datum timestamp;
alter table dmbestand add column if not exists jaar int;
alter table dmbestand add column if not exists maand int;
alter table dmbestand add column if not exists week int;
alter table dmbestand add column if not exists actueel int default 1;
alter table dmbestand add column if not exists tijdstempel timestamp;
alter table dmbestand add column if not exists archief varchar(100);
alter table dmbestand add column if not exists relatieid int default 0;
alter table dmbestand add column if not exists relatie varchar(200);
alter table dmbestand add column if not exists extensie varchar(20);
alter table dmbestand add column if not exists volume int default 0;
alter table dmbestand add column if not exists grootte varchar(50);
alter table dmbestand add column if not exists certificaat varchar(100);
alter table dmbestand add column if not exists bedrijfsdossierid int default 0;
alter table dmbestand add column if not exists periodevan timestamp;
alter table dmbestand add column if not exists periodetot timestamp;
alter table dmbestand add column if not exists e1 decimal(18, 2);
alter table dmbestand add column if not exists e2 decimal(18, 2);
alter table dmbestand add column if not exists l1 int;
alter table dmbestand add column if not exists l2 int;
alter table dmbestand add column if not exists l3 int;
alter table dmbestand add column if not exists t1 varchar(400);
alter table dmbestand add column if not exists t2 varchar(400);
alter table dmbestand add column if not exists d1 timestamp;
alter table dmbestand add column if not exists d2 timestamp;
alter table dmbestand add column if not exists dt1 timestamp;
create table if not exists dmzinhoud (bestandid int primary key);
alter table dmzinhoud add column if not exists trefwoorden text;
create table if not exists dmdocument (docid serial primary key);
alter table dmdocument add column if not exists bestandid int;
alter table dmdocument add column if not exists dossierid int default 0;
alter table dmdocument add column if not exists klantid int default 0;
alter table dmdocument add column if not exists actueel int default 1;
alter table dmdocument add column if not exists rubriekid int default 0;
alter table dmdocument add column if not exists dmsoortid int default 0;
alter table dmdocument add column if not exists koppelid int default 0;
alter table dmdocument add column if not exists periodevan timestamp;
alter table dmdocument add column if not exists periodetot timestamp;
alter table dmdocument add column if not exists "klant/dossier" varchar(200);
create table if not exists copaperclip (paperclipid int primary key);
alter table copaperclip add column if not exists referentie varchar(200);
alter table copaperclip add column if not exists datum timestamp;
alter table copaperclip add column if not exists inhoud text;
alter table copaperclip add column if not exists aansturing text;
alter table copaperclip add column if not exists sql text;
alter table copaperclip add column if not exists docid int default 0;
create table if not exists codoctemplate (cursusid int primary key);
alter table codoctemplate add column if not exists referentie varchar(200);
alter table codoctemplate add column if not exists sjabloon varchar(200);
alter table codoctemplate add column if not exists dmsoortid int default 0;
alter table codoctemplate add column if not exists briefpapierid int default 0;
alter table codoctemplate add column if not exists querie text;
alter table codoctemplate add column if not exists leerclause text;
alter table codoctemplate add column if not exists html text;
alter table codoctemplate add column if not exists leervelden text;
alter table codoctemplate add column if not exists concept int default 0;
alter table codoctemplate add column if not exists paperclipclause text;
create table if not exists incode (codeid int primary key);
alter table incode add column if not exists codenaam varchar(100);
alter table incode add column if not exists laatste int default 0;
alter table incode add column if not exists jaar int default 0;
alter table incode add column if not exists codeformaat varchar(100);
alter table incode add column if not exists administratieid int default 0;
create table if not exists iladministratie (administratieid int primary key);
alter table iladministratie add column if not exists stijl text;

-- ===== ReportPlugin: Razor reports and letter paper =====
create table if not exists israzor (razorid int primary key);
alter table israzor add column if not exists referentie varchar(200);
alter table israzor add column if not exists definitie text;
alter table israzor add column if not exists css text;
create table if not exists israzorsource (razorsourceid serial primary key);
alter table israzorsource add column if not exists razorid int;
alter table israzorsource add column if not exists volgnummer int default 0;
alter table israzorsource add column if not exists referentie varchar(200);
alter table israzorsource add column if not exists source text;
create table if not exists israzorparameter (razorparameterid serial primary key);
alter table israzorparameter add column if not exists razorid int;
alter table israzorparameter add column if not exists naam varchar(100);
alter table israzorparameter add column if not exists parameterwaarde varchar(400);
alter table israzorparameter add column if not exists testwaarde varchar(400);
create table if not exists israzorblok (razorblokid serial primary key);
alter table israzorblok add column if not exists razorid int;
alter table israzorblok add column if not exists blok varchar(100);
alter table israzorblok add column if not exists aansturing text;
create table if not exists isbriefpapier (briefpapierid int primary key);
alter table isbriefpapier add column if not exists relatieid int default 0;
alter table isbriefpapier add column if not exists briefpapier varchar(400);
alter table isbriefpapier add column if not exists vervolgpapier varchar(400);
alter table isbriefpapier add column if not exists rapportpapier varchar(400);
alter table isbriefpapier add column if not exists velden text;
alter table isbriefpapier add column if not exists brieflinks int default 25;
alter table isbriefpapier add column if not exists brieftop int default 15;
alter table isbriefpapier add column if not exists briefrechts int default 25;
alter table isbriefpapier add column if not exists briefonder int default 15;

-- ===== PostCodeFunctions: the postcode tables and their month =====
alter table a2database add column if not exists postcodemaand timestamp;
alter table a8tabel add column if not exists wijziging varchar(20);
alter table a8tabel add column if not exists records int default 0;
alter table udftplog add column if not exists wat varchar(400);
alter table udftplog add column if not exists uitgevoerd timestamp;
create table if not exists rlxprovincienl (provincieid int primary key);
alter table rlxprovincienl add column if not exists provincie varchar(100);
create table if not exists rlxgemeente (gemeenteid int primary key);
alter table rlxgemeente add column if not exists gemeente varchar(100);
alter table rlxgemeente add column if not exists provincieid int;
create table if not exists rlxpostcodenl (postcodeid serial primary key);
alter table rlxpostcodenl add column if not exists postcode varchar(10);
alter table rlxpostcodenl add column if not exists huisnummervan int;
alter table rlxpostcodenl add column if not exists huisnummertot int;
alter table rlxpostcodenl add column if not exists straat varchar(200);
alter table rlxpostcodenl add column if not exists plaats varchar(100);
alter table rlxpostcodenl add column if not exists plaatsid int;
alter table rlxpostcodenl add column if not exists gemeenteid int;
create table if not exists rladres (adresid serial primary key);
alter table rladres add column if not exists postcode varchar(10);
alter table rladres add column if not exists plaatsid int;
-- "exec setPlaatsidInAdres" (select setplaatsidinadres(), as 00_functions.sql says): the place of
-- each address from the postcode table
do $$ begin
  if exists (select from pg_proc where proname = 'setplaatsidinadres' and prokind = 'p') then drop procedure setplaatsidinadres(); end if;
end $$;
create or replace function setplaatsidinadres() returns void
  language sql as $$
    update rladres a set plaatsid = p.plaatsid
    from (select postcode, max(plaatsid) as plaatsid from rlxpostcodenl group by postcode) p
    where replace(upper(a.postcode), ' ', '') = replace(upper(p.postcode), ' ', '')
  $$;

-- ===== BankingFunctions: payment advice and payment files =====
create table if not exists adzbetaaladvies (betaaladviesregelid serial primary key);
alter table adzbetaaladvies add column if not exists bankrekeningid int;
alter table adzbetaaladvies add column if not exists rekening varchar(100);
alter table adzbetaaladvies add column if not exists dossierid int;
alter table adzbetaaladvies add column if not exists bedrijfid int;
alter table adzbetaaladvies add column if not exists gecontroleerd int default 0;
alter table adzbetaaladvies add column if not exists verslagid int;
alter table adzbetaaladvies add column if not exists posten int default 0;
alter table adzbetaaladvies add column if not exists totaalposten decimal(18, 2) default 0;
alter table adzbetaaladvies add column if not exists status int default 0;
alter table adzbetaaladvies add column if not exists banksaldo decimal(18, 2) default 0;
alter table adzbetaaladvies add column if not exists horizondatum timestamp;
alter table adzbetaaladvies add column if not exists geselecteerd int default 0;
alter table adzbetaaladvies add column if not exists totaalgeselecteerd decimal(18, 2) default 0;
alter table adzbetaaladvies add column if not exists betaaladviesid int;
-- the account of the advice row, as the refill of marked accounts (FillPaymentAdvice) filters it
alter table adzbetaaladvies add column if not exists tegenrekeningid int generated always as (bankrekeningid) stored;
create table if not exists adbetaalbestand (betaalbestandid int primary key);
alter table adbetaalbestand add column if not exists betaaladviesid int;
alter table adbetaalbestand add column if not exists bankcontractid int;
alter table adbetaalbestand add column if not exists posten int default 0;
alter table adbetaalbestand add column if not exists bedrag decimal(18, 2) default 0;
alter table adbetaalbestand add column if not exists formaat varchar(50);
create table if not exists dobankbehandeling (bankbehandelingid serial primary key);
alter table dobankbehandeling add column if not exists bankrekeningnummer varchar(50);
alter table rlbankrekening add column if not exists dagsaldo decimal(18, 2) default 0;
alter table rlbankrekening add column if not exists saldo decimal(18, 2) default 0;
alter table rlbankrekening add column if not exists vanbetalen int default 0;
alter table rlbankrekening add column if not exists bankcontractid int;
alter table geverslag add column if not exists procedureid int;
alter table geverslag add column if not exists d1 timestamp;
alter table geverslag add column if not exists start timestamp;
alter table geverslag add column if not exists l2 int;
alter table geverslag add column if not exists m1 varchar(400);
alter table geverslag add column if not exists l5 int;
alter table geverslag add column if not exists t5 varchar(400);
alter table geverslag add column if not exists l9 int;
alter table geverslag add column if not exists l6 int;
-- the forecasts a company's dossiers are to pay: from which account (tegenrekeningid, van) under
-- which bank contract, and the payment run (betaaladviesid) that took them; the amount a decimal, as
-- the advice reads it (PayPrognose)
drop function if exists adbetaalprognoses(int);
create function adbetaalprognoses(int)
  returns table (prognoseid int, voorrangid int, tegenrekeningid int, van varchar, datum timestamp, overmaken timestamp,
                 bedrag decimal(18, 2), betaalbaar int, oormerk varchar, bankcontractid int, contractbedrijfid int, betaaladviesid int)
  language sql stable as $$
    select p.prognoseid, coalesce(v.voorrangid, 0), v.tegenrekeningid, r.rekening::varchar, p.datum, coalesce(p.overmaken, p.datum),
           abs(p.bedrag)::decimal(18, 2), p.betaalbaar, p.oormerk::varchar, r.bankcontractid, d.bedrijfid, coalesce(p.betaaladviesid, 0)
    from adprognose p
    inner join adverplichting v on v.verplichtingid = p.verplichtingid
    inner join dossier d on d.dossierid = p.dossierid
    inner join rlbankrekening r on r.bankrekeningid = v.tegenrekeningid
    where d.bedrijfid = $1 and p.betaalbaar = 1
  $$;
-- the bank accounts as the payment code reads them (bankrekening: the account number)
drop view if exists rlbankrekeningen cascade;
create view rlbankrekeningen as select *, rekeningnummer as bankrekening from rlbankrekening;
-- the payment files per bank contract: the contract's package (a5bankpakket) gives its limits and bank
alter table adbankcontract add column if not exists referentie varchar(100) default '';
alter table adbankcontract add column if not exists betalingen int default 0;
alter table adbankcontract add column if not exists bankpakketid int default 0;
create table if not exists a5bankpakket (bankpakketid int primary key);
alter table a5bankpakket add column if not exists bankpakket varchar(100) default '';
alter table a5bankpakket add column if not exists maxrekeningen int default 0;
alter table a5bankpakket add column if not exists nietondersteundeformaten varchar(200) default '';
alter table a5bankpakket add column if not exists handmatig int default 0;
-- the bank's BIC: a4combo 'bic'
alter table a5bankpakket add column if not exists bic int default 0;

-- ===== BetaalDossier (Betalen): its payment and direct-debit runs are dogrid rows (grid 2170,
-- 3140; d3 set when closed), an account's settings in dossiergrid =====
alter table dogrid add column if not exists l2 int;
alter table dogrid add column if not exists l5 int;
alter table dogrid add column if not exists l8 int;
alter table dogrid add column if not exists d2 timestamp;
alter table dogrid add column if not exists d3 timestamp;
create table if not exists dossiergrid (dogid int primary key);
alter table dossiergrid add column if not exists eenl8 int default 0;
alter table dossiergrid add column if not exists eenl9 int default 0;
alter table dossiergrid add column if not exists tweel2 int default 0;
-- the open direct debits (betaalwijzeid 2) of an owner due by the run date, to be collected by
-- the given date
create or replace function incassoprognoses(timestamp, int, timestamp)
  returns table (prognoseid int, gridid int, foutcode int, prioriteit int, dossierid int, tegenrekening int, datum timestamp,
                 overmaken timestamp, betaalrunid int, bedrag int, op__kt1 varchar, naamop varchar, statusid int, oormerk varchar,
                 klantid int, betaalomschrijving varchar, betaalomschrijving__kt1 varchar, prognosedogid int, plandatum timestamp,
                 soort int, verplichtingid int)
  language sql stable as $$
    select p.prognoseid, v.gridid, p.foutcode, p.prioriteit, p.dossierid, p.tegenrekening, p.datum, p.overmaken, p.betaalrunid,
           p.bedrag, v.bankrekening::varchar, v.naamstelling::varchar, p.statusid, p.oormerk::varchar, 0, v.betaalomschrijving::varchar,
           p.betaalomschrijvingkt1::varchar, 0, p.plandatum, v.vsoortid, p.verplichtingid
    from adprognose p inner join adverplichting v on v.verplichtingid = p.verplichtingid
    where p.eigenaarid = $2 and v.betaalwijzeid = 2 and p.statusid < 22 and p.datum <= $1 and coalesce(p.overmaken, p.datum) <= $3
  $$;
