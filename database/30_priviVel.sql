-- 006 priviVel: what its SQL maintenance functions read and write (safe to load again).
-- ResetTellers and RenumberPrimaryKey keep the highest key of a table in a8teller.hoogste.
alter table a8teller add column if not exists hoogste int default 0;

-- HandleRules: the rules of a procedure (the bank import's, the payment advice's, ...), in order:
-- an action for the layout, the condition that [&..] takes, and a service to start after it
create table if not exists a8handler (handlerid int primary key);
alter table a8handler add column if not exists procedureid int default 0;
alter table a8handler add column if not exists volgnummer int default 0;
alter table a8handler add column if not exists actie text default '';
alter table a8handler add column if not exists conditie text default '';
alter table a8handler add column if not exists start text default '';

-- the T-SQL catalog views that ReIndexDatabases (after RebuildTable) and SqlBase.DropDependencies
-- (BulkInsert) read, over PostgreSQL's catalog: the tables, views and indexes of this database
create schema if not exists sys;
create or replace view sys.tables as
  select oid::int as object_id, relname::varchar(128) as name, relnamespace::int as schema_id
  from pg_class where relkind in ('r', 'p') and relnamespace = 'public'::regnamespace;
create or replace view sys.objects as
  select oid::int as object_id, relname::varchar(128) as name from pg_class where relnamespace = 'public'::regnamespace;
create or replace view sys.views as
  select oid::int as object_id, relname::varchar(128) as name from pg_class where relkind in ('v', 'm') and relnamespace = 'public'::regnamespace;
create or replace view sys.schemas as select oid::int as schema_id, nspname::varchar(128) as name from pg_namespace;
create or replace view sys.indexes as
  select i.indrelid::int as object_id, c.relname::varchar(128) as name, i.indisprimary as is_primary_key, i.indisunique as is_unique
  from pg_index i inner join pg_class c on c.oid = i.indexrelid;
create or replace view sys.key_constraints as
  select conname::varchar(128) as name, (case contype when 'p' then 'PK' else 'UQ' end)::varchar(2) as type, conrelid::int as parent_object_id
  from pg_constraint where contype in ('p', 'u');
create or replace function object_name(int) returns varchar
  language sql stable as 'select relname::varchar from pg_class where oid = $1';
-- bit * 1 and bit = 0, as SQL Server takes its bit columns (is_primary_key, is_unique)
create or replace function tsql_bitmul(boolean, int) returns int
  language sql immutable as 'select $1::int * $2';
create or replace function tsql_biteq(boolean, int) returns boolean
  language sql immutable as 'select $1::int = $2';
do $$ begin
  if not exists (select from pg_operator where oprname = '*' and oprleft = 'boolean'::regtype and oprright = 'int'::regtype) then
    create operator * (leftarg = boolean, rightarg = int, function = tsql_bitmul);
  end if;
  if not exists (select from pg_operator where oprname = '=' and oprleft = 'boolean'::regtype and oprright = 'int'::regtype) then
    create operator = (leftarg = boolean, rightarg = int, function = tsql_biteq);
  end if;
end $$;

-- SqlBase.GetDatabaseObjects (MaintainViews, MakeFunctions): T-SQL's sysobjects of this database, its
-- tables (U), views (V), functions (FN, TF) and procedures (P), and schema_name(uid)
create or replace view sysobjects as
  select oid::int as id, relname::varchar(128) as name, (case when relkind in ('v', 'm') then 'V' else 'U' end)::varchar(2) as xtype, relnamespace::int as uid
  from pg_class where relkind in ('r', 'p', 'v', 'm') and relnamespace = 'public'::regnamespace
  union all
  select oid::int, proname::varchar(128), (case when prokind = 'p' then 'P' when proretset then 'TF' else 'FN' end)::varchar(2), pronamespace::int
  from pg_proc where prokind in ('f', 'p') and pronamespace = 'public'::regnamespace;
create or replace function schema_name(int) returns varchar
  language sql stable as 'select nspname::varchar from pg_namespace where oid = $1';

-- MakeFunctions: the functions to make, in the data or the design database
create table if not exists a8function (functionid int primary key);
alter table a8function add column if not exists serie int default 0;
alter table a8function add column if not exists "function" varchar(128);
alter table a8function add column if not exists sqlserver text;
alter table a8function add column if not exists datadb int default 0;
alter table a8function add column if not exists designdb int default 0;

-- PerformDatabaseAnalysis: analyses (sql with [&database], mapping: the a3data columns it fills) run over
-- the client databases marked analyse; SetSqlVersionFromBak: a client database's backup and its version
create table if not exists a7analyse (analyseid int primary key);
alter table a7analyse add column if not exists onderzoekt varchar(200);
alter table a7analyse add column if not exists "sql" text;
alter table a7analyse add column if not exists mapping varchar(400);
alter table a7analyse add column if not exists signaalid int default 0;
alter table a7analyse add column if not exists foutreden text default '';
alter table a7analyse add column if not exists start timestamp;
alter table a7analyse add column if not exists klaar timestamp;
alter table a7analyse add column if not exists databases int default 0;
alter table a7analyse add column if not exists resultaten int default 0;
create table if not exists a7klantdatabase (databaseid int primary key);
alter table a7klantdatabase add column if not exists sqlserver varchar(100);
alter table a7klantdatabase add column if not exists databasenaam varchar(100);
alter table a7klantdatabase add column if not exists "analyse" int default 0;
alter table a7klantdatabase add column if not exists backupbestand varchar(400);
alter table a7klantdatabase add column if not exists klantsqlversie varchar(50);
alter table a7klantdatabase add column if not exists compatibilitylevel int;
create table if not exists a3data (bronid int, parentid int, id int);
alter table a3data add column if not exists t1 varchar(400);
alter table a3data add column if not exists t2 varchar(400);
alter table a3data add column if not exists t3 varchar(400);
alter table a3data add column if not exists l1 int;
alter table a3data add column if not exists l2 int;
alter table a3data add column if not exists d1 timestamp;
alter table a3data add column if not exists m1 text;

-- RESTORE HEADERONLY of a backup: the header of the archive that the backup job's pg_dump (custom format,
-- archive version 1.14) writes: the dumped server's version as number (databaseversion: 150010 for 15.10),
-- its major version (compatibilitylevel), the database and the moment of the dump. The server reads the
-- file (pg_read_server_files, given by start.sh).
create or replace function restore_headeronly(path text)
  returns table (databasename varchar, databaseversion int, compatibilitylevel int, backupfinishdate timestamp, softwareversion varchar)
  language plpgsql as $$
declare
  h bytea := pg_read_binary_file(path, 0, 4096);
  isz int := get_byte(h, 8);
  p int := 11;
  n int[] := '{}';
  s text[] := '{}';
  v int;
begin
  if substr(h, 1, 5) <> 'PGDMP'::bytea or get_byte(h, 10) <> 1 then
    raise exception 'geen backup van pg_dump (custom): %', path;
  end if;
  -- ints: a sign byte, then isz bytes with the lowest first; compression, sec, min, hour, mday, mon, year, isdst,
  -- then three strings (a length, then the text): database, server version, pg_dump version
  for i in 1..11 loop
    v := 0;
    for j in reverse isz..1 loop v := v * 256 + get_byte(h, p + j); end loop;
    p := p + isz + 1;
    if i <= 8 then
      n := n || v;
    else
      s := s || convert_from(substr(h, p + 1, v), 'UTF8');
      p := p + v;
    end if;
  end loop;
  return query select s[1]::varchar, (split_part(s[2], '.', 1)::int * 10000 + coalesce(nullif(regexp_replace(split_part(s[2], '.', 2), '\D.*', ''), '')::int, 0)),
    split_part(s[2], '.', 1)::int, make_timestamp(n[7] + 1900, n[6] + 1, n[5], n[4], n[3], n[2]), s[3]::varchar;
end $$;

-- processzipcodemutations: the postcode server's database (that can't be had) as a schema: its
-- postcode ranges (pcdata, columns in the order of the merge's insert) and the mutations read in
create schema if not exists postcodetabel;
create table if not exists postcodetabel.pcdata (
  reeksid int primary key, wijkcode varchar(4), lettercombinatie varchar(2), huisnr_van int, huisnr_tm int, reeksindicatie int,
  straatnaam varchar(80), straatnaam_nen varchar(24), straatnaam_utf8 varchar(80), straatnaam_utf8_nen varchar(24),
  plaatsnaam varchar(80), plaatsnaam_utf8 varchar(80), plaatsnaam_utf8_nen varchar(24),
  gemeentenaam varchar(80), gemeentenaam_utf8 varchar(80), gemeentenaam_utf8_nen varchar(24), provincienaam varchar(20));
create table if not exists postcodetabel.mut_pcdata (like postcodetabel.pcdata);
alter table postcodetabel.mut_pcdata add column if not exists type varchar(10);
alter table postcodetabel.mut_pcdata add column if not exists verwerkt int default 0;
alter table postcodetabel.mut_pcdata add column if not exists inleesbestandid int;
