-- T-SQL functions and operators that zalviTor's SQL calls, as PostgreSQL functions; the base of
-- database/. start.sh loads every database/*.sql in name order on each start, so each statement
-- must be safe to run again (create or replace, create table if not exists, add column if not
-- exists). The database's search_path is "public, pg_catalog": the versions here come first, so
-- count and sum of int give int as in T-SQL. PostgreSQLConnector rewrites what cannot be a
-- function (datediff(day, ...) gets 'day', convert(type, x), top, [name], #temp, ...).
-- A stored procedure that the code runs with SqlBase.ExecuteStoredProcedure is a function here:
-- Npgsql runs it as select * from name(...).

create or replace function isnull(anycompatible, anycompatible) returns anycompatible
  language sql immutable as 'select coalesce($1, $2)';
create or replace function iif(boolean, anycompatible, anycompatible) returns anycompatible
  language sql immutable as 'select case when $1 then $2 else $3 end';

create or replace function getdate() returns timestamp
  language sql stable as 'select statement_timestamp()::timestamp(3)';
create or replace function sysdatetime() returns timestamp
  language sql stable as 'select statement_timestamp()::timestamp';
create or replace function getutcdate() returns timestamp
  language sql stable as 'select (statement_timestamp() at time zone ''utc'')::timestamp(3)';

create or replace function year(timestamp) returns int
  language sql immutable as 'select extract(year from $1)::int';
create or replace function month(timestamp) returns int
  language sql immutable as 'select extract(month from $1)::int';
create or replace function day(timestamp) returns int
  language sql immutable as 'select extract(day from $1)::int';
create or replace function eomonth(timestamp) returns date
  language sql immutable as 'select (date_trunc(''month'', $1) + interval ''1 month'' - interval ''1 day'')::date';

-- datediff counts crossed boundaries, as T-SQL does (weeks start on Sunday).
create or replace function datediff(text, timestamp, timestamp) returns int
  language sql immutable as $$
  select (case
    when lower($1) in ('year', 'yy', 'yyyy') then extract(year from $3) - extract(year from $2)
    when lower($1) in ('quarter', 'qq', 'q') then (extract(year from $3) - extract(year from $2)) * 4
      + extract(quarter from $3) - extract(quarter from $2)
    when lower($1) in ('month', 'mm', 'm') then (extract(year from $3) - extract(year from $2)) * 12
      + extract(month from $3) - extract(month from $2)
    when lower($1) in ('day', 'dd', 'd', 'dayofyear', 'dy', 'y') then $3::date - $2::date
    when lower($1) in ('week', 'wk', 'ww') then
      (date_trunc('week', $3 + interval '1 day')::date - date_trunc('week', $2 + interval '1 day')::date) / 7
    when lower($1) in ('hour', 'hh') then
      floor(extract(epoch from date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600)
    when lower($1) in ('minute', 'mi', 'n') then
      floor(extract(epoch from date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)
    when lower($1) in ('second', 'ss', 's') then
      extract(epoch from date_trunc('second', $3) - date_trunc('second', $2))
    when lower($1) in ('millisecond', 'ms') then floor(extract(epoch from $3 - $2) * 1000)
  end)::int $$;

create or replace function dateadd(text, int, timestamp) returns timestamp
  language sql immutable as $$
  select $3 + $2 * (case
    when lower($1) in ('year', 'yy', 'yyyy') then interval '1 year'
    when lower($1) in ('quarter', 'qq', 'q') then interval '3 months'
    when lower($1) in ('month', 'mm', 'm') then interval '1 month'
    when lower($1) in ('day', 'dd', 'd', 'dayofyear', 'dy', 'y', 'weekday', 'dw', 'w') then interval '1 day'
    when lower($1) in ('week', 'wk', 'ww') then interval '7 days'
    when lower($1) in ('hour', 'hh') then interval '1 hour'
    when lower($1) in ('minute', 'mi', 'n') then interval '1 minute'
    when lower($1) in ('second', 'ss', 's') then interval '1 second'
    when lower($1) in ('millisecond', 'ms') then interval '1 millisecond'
  end) $$;

create or replace function datepart(text, timestamp) returns int
  language sql immutable as $$
  select (case
    when lower($1) in ('year', 'yy', 'yyyy') then extract(year from $2)
    when lower($1) in ('quarter', 'qq', 'q') then extract(quarter from $2)
    when lower($1) in ('month', 'mm', 'm') then extract(month from $2)
    when lower($1) in ('dayofyear', 'dy', 'y') then extract(doy from $2)
    when lower($1) in ('day', 'dd', 'd') then extract(day from $2)
    when lower($1) in ('week', 'wk', 'ww') then
      floor((extract(doy from $2) - 1 + extract(dow from date_trunc('year', $2))) / 7) + 1
    when lower($1) in ('weekday', 'dw', 'w') then extract(dow from $2) + 1
    when lower($1) in ('hour', 'hh') then extract(hour from $2)
    when lower($1) in ('minute', 'mi', 'n') then extract(minute from $2)
    when lower($1) in ('second', 'ss', 's') then floor(extract(second from $2))
    when lower($1) in ('millisecond', 'ms') then floor(extract(milliseconds from $2)) - floor(extract(second from $2)) * 1000
  end)::int $$;

-- T-SQL's len ignores trailing spaces; charindex follows the usual case-insensitive collation.
create or replace function len(text) returns int
  language sql immutable as 'select length(rtrim($1))';
create or replace function charindex(text, text) returns int
  language sql immutable as 'select strpos(lower($2), lower($1))';
create or replace function charindex(text, text, int) returns int
  language sql immutable as $$
  select case when $3 <= 1 then strpos(lower($2), lower($1))
    else coalesce(nullif(strpos(lower(substr($2, $3)), lower($1)), 0) + $3 - 1, 0) end $$;
create or replace function space(int) returns text
  language sql immutable as $$select repeat(' ', $1)$$;
create or replace function replicate(text, int) returns text
  language sql immutable as 'select repeat($1, $2)';
create or replace function isnumeric(text) returns int
  language sql immutable as $$
  select case when $1 ~ '^\s*[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?\s*$' then 1 else 0 end $$;
create or replace function round(double precision, int) returns double precision
  language sql immutable as 'select round($1::numeric, $2)::double precision';
create or replace function newid() returns uuid
  language sql volatile as 'select gen_random_uuid()';

create or replace function db_name() returns text
  language sql stable as 'select current_database()::text';
create or replace function db_name(int) returns text
  language sql stable as 'select datname::text from pg_database where oid = $1';
-- sysadmin: a role that may create databases; db_owner: a member of the database's owner.
create or replace function is_srvrolemember(text) returns int
  language sql stable as $$
  select case when lower($1) = 'sysadmin'
    then (select (rolsuper or rolcreatedb)::int from pg_roles where rolname = current_user) else 0 end $$;
create or replace function is_rolemember(text) returns int
  language sql stable as $$
  select case when lower($1) = 'db_owner'
    then pg_has_role(current_user, (select datdba from pg_database where datname = current_database()), 'member')::int
    else 0 end $$;

-- '+' on strings.
create or replace function tsql_concat(text, text) returns text
  language sql immutable as 'select $1 || $2';
do $$ begin
  if not exists (select from pg_operator where oprname = '+' and oprleft = 'text'::regtype and oprright = 'text'::regtype) then
    create operator + (leftarg = text, rightarg = text, function = tsql_concat);
  end if;
end $$;

-- count and sum of int give int, as in T-SQL (PostgreSQL's give bigint).
create or replace aggregate count(*) (sfunc = int4inc, stype = int4, initcond = '0', combinefunc = int4pl, parallel = safe);
create or replace function count_step(int, anyelement) returns int
  language sql immutable strict as 'select $1 + 1';
-- One per type: a single count(anyelement) would clash with pg_catalog's count("any"); a type not
-- listed here keeps PostgreSQL's count. A type with an implicit cast to a listed one must be listed.
do $$ declare t text; begin
  foreach t in array array['int2', 'int4', 'int8', 'numeric', 'float4', 'float8', 'text', 'varchar', 'bpchar',
      'name', '"char"', 'date', 'timestamp', 'timestamptz', 'time', 'bool', 'uuid', 'bytea', 'interval'] loop
    execute pg_catalog.format('create or replace aggregate count(%s) (sfunc = count_step, stype = int4, initcond = ''0'','
      ' combinefunc = int4pl, parallel = safe)', t);
  end loop;
end $$;
create or replace aggregate sum(int4) (sfunc = int4pl, stype = int4, combinefunc = int4pl, parallel = safe);

-- DBCC CHECKIDENT (t[, RESEED[, n]]) and SET IDENTITY_INSERT t OFF (PostgreSQLConnector): the
-- identity (or serial) column of t continues after n, or after the highest value it holds or gave.
create or replace function checkident(tabel regclass, reseed bigint default null) returns void
  language plpgsql as $$
declare kolom name; reeks text; hoogste bigint;
begin
  select attname, pg_get_serial_sequence(tabel::text, attname) into kolom, reeks from pg_attribute
    where attrelid = tabel and attnum > 0 and not attisdropped and pg_get_serial_sequence(tabel::text, attname) is not null;
  if reeks is null then
    raise exception 'Table ''%'' does not have the identity property.', tabel;
  end if;
  execute format('select max(%I) from %s', kolom, tabel) into hoogste;
  perform setval(reeks, coalesce(reseed, greatest(hoogste, pg_sequence_last_value(reeks::regclass), 0)) + 1, false);
end $$;
