-- For trying 2Serve on the database that database/start.sh makes (see the README): the rows a 2Work
-- database has from its installation and 2Serve checks at its start: the database's id and version
-- (a2database and the installation's row in a1database, version 22 or later), administration 1; the
-- activation code that VelravexTask logs in to the vendor's Web API with (a2database); and
-- the function table's entry of the eval method that the example job calls (a8visualbasic).
-- Safe to load again.
insert into a2database (zworkid, databaseversie) select 4711, 2301 where not exists (select from a2database);
update a2database set activatiecode = 'VOORBEELD' where activatiecode is null;
update a2database set databaseversie = 2301 where databaseversie < 2200;
insert into a1database (databaseid, databaseversie) values (1, 2301)
  on conflict (databaseid) do update set databaseversie = 2301 where coalesce(a1database.databaseversie, 0) < 2200;
insert into iladministratie (administratieid, administratie) values (1, 'zalvitor') on conflict do nothing;
insert into a8visualbasic (vbid, ceedefinitie, maginoefen) values (9001, 'ImportBankHandler(taskId, omgeving, instellingen)', 1) on conflict do nothing;
