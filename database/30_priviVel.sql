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
