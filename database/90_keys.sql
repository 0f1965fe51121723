-- SqlBase.GetPrimaryKey(name) takes the next key of a table from its a8tabel row (laatste + 1):
-- a row for each table the code numbers that way, starting after the keys it holds. Loaded last,
-- after every table is made (safe to load again). A row put in without its key (a job put in the queue by
-- hand, as in 2Serve's README) takes the next key from there as well.
create or replace function a8volgende(naam text) returns int
  language sql volatile as 'update a8tabel set laatste = laatste + 1 where tabel = naam returning laatste';
do $$ declare t text; k name; m int; begin
  foreach t in array array['gequeue', 'adbank', 'adbetaalbestand', 'adjournaal', 'a8storedprocedure', 'a8view', 'a8veld',
      'dmbericht', 'dmberichtrol', 'dmbestand', 'dmdocument', 'dmocr', 'dmroluitgaand', 'incode', 'rlatie', 'rlnummer',
      'tkactie', 'tkactielog', 'tkafspraak', 'tkattachment', 'tkbericht', 'tkberichtdossier', 'tkberichtrol', 'copaperclip'] loop
    select a.attname into k from pg_index i inner join pg_attribute a on a.attrelid = i.indrelid and a.attnum = i.indkey[0]
      where i.indrelid = to_regclass(t) and i.indisprimary;
    continue when k is null;
    execute pg_catalog.format('select coalesce(max(%I), 0) from %I', k, t) into m;
    insert into a8tabel (tabelid, tabel, laatste)
      select (select coalesce(max(tabelid), 0) + 1 from a8tabel), t, m where not exists (select from a8tabel where tabel = t);
    update a8tabel set laatste = m where tabel = t and laatste < m;
    execute pg_catalog.format('alter table %I alter column %I set default a8volgende(%L)', t, k, t);
  end loop;
end $$;
