-- For trying 009's 2look synchronisation through 2Serve's queue (see the README), after example.sql:
-- the 2look settings of administration 1 (its dossier with onderwerpid 200, dodata row 1: m2 the
-- connection string of the 2look database that database/start.sh makes, t3 the 2look website stand-in
-- of stubs/2look on 127.0.0.1:8090, l3 1: no master key), a client (dossier 9101) with a 2look account
-- and a report as its tab, and the function table's entries of the three eval methods. Safe to load again.
insert into a8visualbasic (vbid, ceedefinitie, maginoefen) values
  (9002, 'Test2lookConnection(taskId, omgeving, instellingen)', 1),
  (9003, 'Sync2LookDossiers(taskId, omgeving, instellingen)', 1),
  (9004, 'Whipe2Look(taskId, omgeving, instellingen)', 1) on conflict do nothing;
delete from dossier where dossierid in (9100, 9101);
delete from dodata where dossierid in (9100, 9101);
delete from dorapportage where dossierid = 9101;
delete from mglook where mgcommunicatieid = 9101;
delete from mgcommunicatie where mgcommunicatieid = 9101;
insert into dossier (dossierid, dossier, referentie, onderwerpid, administratieid)
  values (9100, '2look', '2look', 200, 1), (9101, 'Jansen', 'D-9101', 1, 1);
insert into dodata (dossierid, regel, l1, l3, m2, t3) values (9100, 1, 0, 1,
  'server=127.0.0.1,5432;Database=2lookC;User Id=zalvitor;Password=zalvitor', 'http://127.0.0.1:8090/');
insert into mgcommunicatie (mgcommunicatieid, dossierid, administratieid, relatieid, wijze, tosync, informatie, wachtwoord, pincode)
  values (9101, 9101, 1, 9201, 5, 3, 'jansen', 'geheim', '1234');
insert into dorapportage (rapportageid, dossierid, rapport) values (9301, 9101, '<p>Rapportage van Jansen</p>');
insert into mglook (mgcommunicatieid, betreft, id, referentie) values (9101, 40, 9301, 'Rapportage');
