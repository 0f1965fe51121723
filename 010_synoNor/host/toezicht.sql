-- For trying 2Serve's toezicht task against the KEI replacement (see the README), after example.sql:
-- the system certificate of organisation 30001234 (Bewind BV) that the task rounds for every
-- 5 minutes (toezicht = 1, werkt = 11, automatisch = 5), the form template TZ-100 whose field "naam"
-- is required, and two request forms that the desktop left to be sent (message, action and the form's
-- data), one for each case of stubs/KeiService/example-seed.xml: the second has no "naam".
-- Safe to load again: it puts the forms back as not yet sent.
insert into ilsysteemcertificaat (systeemcertificaatid, naam, nummer, administratieid, tznotificatiesvanaf, logfolder, toezicht, werkt, automatisch)
  values (1, 'Bewind BV', '30001234', 1, 0, '', 1, 11, 5)
  on conflict (systeemcertificaatid) do update set werkt = 11, autosyncd = null, tznotificatiesvanaf = 0;
delete from wussjabloon where sjabloonid = 100;
delete from wusgegeven where sjabloonid = 100;
insert into wussjabloon (sjabloonid, sjabloon, wusgroepid, sjabloonidentificatie, formstatusid, versiemodel) values (100, 'Verzoek', 3, 'TZ-100', 40, 1);
insert into wusgegeven (sjabloonid, identificatie, referentie, tiepe) values (100, 'naam', 'Naam van de aanvrager', 'Tekst'), (100, 'toelichting', 'Toelichting', 'Memo');
-- the dossier of case C/15/1001 (administration 1, whose letters' house style is given) and its court location:
-- the seed's message of that case becomes a letter in it
insert into dossier (dossierid, dossier, bedrijfid) values (101, 'Jansen', 1) on conflict do nothing;
insert into berichthuisstijl (administratieid, stijl) values (1, 'standaard') on conflict do nothing;
insert into a5kanton (kantonid, kanton, referentie) values (101, 'Haarlem', 'Rechtbank Noord-Holland, locatie Haarlem') on conflict do nothing;
delete from rlzaak where zaakid in (101, 102);
insert into rlzaak (zaakid, zaakidentificatie, dossierid, beheerderreferentie, kantonid) values (101, 'C/15/1001', 101, 'Bewind BV', 101), (102, 'C/15/1002', 0, 'Bewind BV', 0);
delete from tkbericht where berichtid in (101, 102);
delete from tkberichtrol where berichtid in (101, 102);
delete from tkactie where actieid in (101, 102);
delete from tkactielog where actieid in (101, 102);
delete from tkactiedata where actieid in (101, 102);
insert into tkbericht (berichtid, inuit, inberichtid, berichtwijzeid, datumtijd, onderwerp)
  values (101, 2, 3506, 6, now() - interval '1 hour', 'Verzoek Jansen'), (102, 2, 3506, 6, now() - interval '1 hour', 'Verzoek De Vries');
insert into tkberichtrol (berichtid, rolid, statusid) values (101, 1, 11), (102, 1, 11);
insert into tkactie (actieid, actiestatus, lastlogid) values (101, 201, 101), (102, 201, 102);
insert into tkactielog (actielogid, actieid, berichtid, logmeldingid, op) values (101, 101, 101, 201, now()), (102, 102, 102, 201, now());
insert into tkactiedata (actieid, sleutel, waarde) values
  (101, 'zaakidentificatie', 'C/15/1001'), (101, 'sjabloonidentificatie', 'TZ-100'), (101, 'sjabloonversie', '1'), (101, 'sjabloonid', '100'),
  (101, 'zaakid', '101'), (101, 'naam', 'Jan Jansen'), (101, 'toelichting', 'Aankoop van een wasmachine'),
  (102, 'zaakidentificatie', 'C/15/1002'), (102, 'sjabloonidentificatie', 'TZ-100'), (102, 'sjabloonversie', '1'), (102, 'sjabloonid', '100'),
  (102, 'zaakid', '102'), (102, 'naam', ''), (102, 'toelichting', 'Aankoop van een wasmachine');
