-- Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: its catalog (sys.*) over PostgreSQL's own, made at start.
create extension if not exists citext schema public;
create schema if not exists ss;
do $$ begin create domain ss.tinyint as smallint check (value between 0 and 255); exception when duplicate_object then null; end $$;
do $$ begin create domain ss.bit as smallint check (value in (0, 1)); exception when duplicate_object then null; end $$;
do $$ begin create domain ss.datetime as timestamp(3); exception when duplicate_object then null; end $$;
create table if not exists ss.dbs(database_id serial primary key, name citext unique not null, sch text unique not null, create_date timestamp(3) not null default localtimestamp(3));
insert into ss.dbs(database_id, name, sch) values (1, 'master', 'master'), (2, 'tempdb', 'tempdb'), (3, 'model', 'model'), (4, 'msdb', 'msdb') on conflict do nothing;
select setval(pg_get_serial_sequence('ss.dbs', 'database_id'), (select max(database_id) from ss.dbs));
create schema if not exists master; create schema if not exists tempdb; create schema if not exists model; create schema if not exists msdb;
-- names as created (PostgreSQL keeps them in lower case): objects have tbl = '', columns their table; def = a view's text or a check's expression
create table if not exists ss.names(sch text, tbl text, lname text, name text not null, def text, primary key(sch, tbl, lname));
create table if not exists ss.utypes(id serial, sch text, name citext, base int, primary key(sch, name));
create table if not exists ss.xprops(sch text, class int, major_id int, minor_id int, name citext, value text);

-- functions and views are made anew each start (cascade takes the views and the operator with them)
do $$ declare r record; begin
  for r in select oid::regprocedure p from pg_proc where pronamespace = 'ss'::regnamespace loop execute 'drop function ' || r.p || ' cascade'; end loop; end $$;
create or replace function ss.tplus(text, text) returns text language sql immutable strict as $$ select $1 || $2 $$;
do $$ begin create operator public.+ (leftarg = text, rightarg = text, function = ss.tplus); exception when duplicate_function then null; end $$;
create or replace function ss.len(text) returns int language sql immutable as $$ select length(rtrim($1)) $$;
create or replace function ss.getdate() returns timestamp(3) language sql stable as $$ select localtimestamp(3) $$;
create or replace function ss.db() returns text language sql stable as $$ select current_setting('ss.db', true) $$;
create or replace function ss.dbsch(n text) returns text language sql stable as $$ select sch from ss.dbs where name = n::citext $$;
create or replace function ss.db_id(n text default null) returns int language sql stable as
$$ select database_id from ss.dbs where case when n is null then sch = ss.db() else name = n::citext end $$;
create or replace function ss.db_name(i int default null) returns text language sql stable as
$$ select name::text from ss.dbs where case when i is null then sch = ss.db() else database_id = i end $$;

create or replace function ss.objects(s text) returns table(name citext, object_id int, principal_id int, schema_id int, parent_object_id int, type citext, type_desc text, create_date timestamp(3), modify_date timestamp(3), is_ms_shipped ss.bit)
language sql stable as $$
  select coalesce(n.name, c.relname)::citext, c.oid::int, null::int, 1, 0, case c.relkind when 'v' then 'V' else 'U' end::citext,
         case c.relkind when 'v' then 'VIEW' else 'USER_TABLE' end, null::timestamp, null::timestamp, 0::ss.bit
    from pg_class c join pg_namespace ns on ns.oid = c.relnamespace left join ss.names n on n.sch = s and n.tbl = '' and n.lname = c.relname
   where ns.nspname = s and c.relkind in ('r', 'v')
  union all
  select coalesce(n.name, p.proname)::citext, p.oid::int, null, 1, 0, 'FN', 'SQL_SCALAR_FUNCTION', null, null, 0
    from pg_proc p join pg_namespace ns on ns.oid = p.pronamespace left join ss.names n on n.sch = s and n.tbl = '' and n.lname = p.proname
   where ns.nspname = s
  union all
  select coalesce(n.name, k.conname)::citext, k.oid::int, null, 1, k.conrelid::int,
         case k.contype when 'c' then 'C' when 'p' then 'PK' when 'u' then 'UQ' else 'F' end::citext,
         case k.contype when 'c' then 'CHECK_CONSTRAINT' when 'p' then 'PRIMARY_KEY_CONSTRAINT' when 'u' then 'UNIQUE_CONSTRAINT' else 'FOREIGN_KEY_CONSTRAINT' end, null, null, 0
    from pg_constraint k join pg_namespace ns on ns.oid = k.connamespace left join ss.names n on n.sch = s and n.tbl = '' and n.lname = k.conname
   where ns.nspname = s and k.contype in ('c', 'p', 'u', 'f') $$;

create or replace function ss.object_id(n text, t text default null) returns int language plpgsql stable as $$
declare p text[]; s text := ss.db(); r int;
begin
  p := parse_ident(regexp_replace(n, '\[([^]]*)\]', '"\1"', 'g'));
  if array_length(p, 1) >= 3 then s := ss.dbsch(p[array_length(p, 1) - 2]); end if;
  select o.object_id into r from ss.objects(s) o where lower(o.name) = lower(p[array_length(p, 1)]) limit 1;
  return r;
exception when others then return null;
end $$;

create or replace function ss.sysobjects(s text) returns table(name citext, id int, xtype citext, uid smallint, parent_obj int, crdate timestamp(3), type citext)
language sql stable as $$ select name, object_id, type, 1::smallint, parent_object_id, create_date, type from ss.objects(s) $$;

create or replace function ss.syscolumns(s text) returns table(name citext, id int, xtype ss.tinyint, length smallint, colid smallint, isnullable int)
language sql stable as $$
  select coalesce(n.name, a.attname)::citext, c.oid::int,
         (case t.typname when 'int4' then 56 when 'int8' then 127 when 'int2' then 52 when 'tinyint' then 48 when 'bit' then 104 when 'datetime' then 61
            when 'timestamp' then 61 when 'numeric' then 108 when 'float8' then 62 when 'float4' then 59 when 'bytea' then 165 when 'bpchar' then 175
            when 'date' then 40 when 'uuid' then 36 else 167 end)::ss.tinyint,
         (case when a.attlen > 0 then a.attlen when t.typname = 'numeric' then 17 when a.atttypmod > 4 then a.atttypmod - 4 else -1 end)::smallint,
         a.attnum::smallint, case when a.attnotnull then 0 else 1 end
    from pg_attribute a join pg_class c on c.oid = a.attrelid join pg_namespace ns on ns.oid = c.relnamespace join pg_type t on t.oid = a.atttypid
         left join ss.names n on n.sch = s and n.tbl = c.relname and n.lname = a.attname
   where ns.nspname = s and c.relkind in ('r', 'v') and a.attnum > 0 and not a.attisdropped $$;

create or replace function ss.types(s text) returns table(name citext, system_type_id ss.tinyint, user_type_id int, schema_id int, principal_id int, max_length smallint, "precision" ss.tinyint, scale ss.tinyint, is_nullable ss.bit, is_user_defined ss.bit)
language sql stable as $$
  select v.n::citext, v.i::ss.tinyint, v.u, 4, null::int, v.l::smallint, v.p::ss.tinyint, 0::ss.tinyint, 1::ss.bit, 0::ss.bit
    from (values ('bigint', 127, 127, 8, 19), ('binary', 173, 173, 8000, 0), ('bit', 104, 104, 1, 1), ('char', 175, 175, 8000, 0), ('date', 40, 40, 3, 10),
                 ('datetime', 61, 61, 8, 23), ('decimal', 106, 106, 17, 38), ('float', 62, 62, 8, 53), ('image', 34, 34, 16, 0), ('int', 56, 56, 4, 10),
                 ('money', 60, 60, 8, 19), ('nchar', 239, 239, 8000, 0), ('ntext', 99, 99, 16, 0), ('numeric', 108, 108, 17, 38), ('nvarchar', 231, 231, 8000, 0),
                 ('real', 59, 59, 4, 24), ('smalldatetime', 58, 58, 4, 16), ('smallint', 52, 52, 2, 5), ('sql_variant', 98, 98, 8016, 0), ('sysname', 231, 256, 256, 0),
                 ('text', 35, 35, 16, 0), ('tinyint', 48, 48, 1, 3), ('uniqueidentifier', 36, 36, 16, 0), ('varbinary', 165, 165, 8000, 0), ('varchar', 167, 167, 8000, 0))
         v(n, i, u, l, p)
  union all
  select u.name, u.base::ss.tinyint, 256 + u.id, 1, null, 4::smallint, 10::ss.tinyint, 0::ss.tinyint, 1::ss.bit, 1::ss.bit from ss.utypes u where u.sch = s $$;

create or replace function ss.schemas(s text) returns table(name citext, schema_id int, principal_id int)
language sql stable as $$ select v.n::citext, v.i, v.i from (values ('dbo', 1), ('guest', 2), ('INFORMATION_SCHEMA', 3), ('sys', 4)) v(n, i) $$;

create or replace function ss.extended_properties(s text) returns table(class ss.tinyint, class_desc text, major_id int, minor_id int, name citext, value text)
language sql stable as $$ select x.class::ss.tinyint, case x.class when 6 then 'TYPE' else 'OBJECT_OR_COLUMN' end, x.major_id, x.minor_id, x.name, x.value from ss.xprops x where x.sch = s $$;

create or replace function ss.syscomments(s text) returns table(id int, number smallint, colid smallint, text text)
language sql stable as $$
  select c.oid::int, 0::smallint, 1::smallint, n.def from pg_class c join pg_namespace ns on ns.oid = c.relnamespace
         join ss.names n on n.sch = s and n.tbl = '' and n.lname = c.relname where ns.nspname = s and c.relkind = 'v' $$;

create or replace function ss.views(s text) returns table(name citext, object_id int, schema_id int, type citext, type_desc text)
language sql stable as $$ select name, object_id, schema_id, type, type_desc from ss.objects(s) where type = 'V' $$;

create or replace function ss.tables(s text) returns table(name citext, object_id int, schema_id int, type citext, type_desc text)
language sql stable as $$ select name, object_id, schema_id, type, type_desc from ss.objects(s) where type = 'U' $$;

create or replace function ss.check_constraints(s text) returns table(name citext, object_id int, schema_id int, parent_object_id int, type citext, type_desc text, is_disabled ss.bit, definition text)
language sql stable as $$
  select coalesce(n.name, k.conname)::citext, k.oid::int, 1, k.conrelid::int, 'C'::citext, 'CHECK_CONSTRAINT', 0::ss.bit, coalesce(n.def, pg_get_constraintdef(k.oid))
    from pg_constraint k join pg_namespace ns on ns.oid = k.connamespace left join ss.names n on n.sch = s and n.tbl = '' and n.lname = k.conname
   where ns.nspname = s and k.contype = 'c' $$;

create or replace function ss.nrows(r oid) returns bigint language plpgsql stable as $$
declare n bigint; begin execute format('select count(*) from %s', r::regclass) into n; return n; end $$;

create or replace function ss.partitions(s text) returns table(partition_id bigint, object_id int, index_id int, partition_number int, rows bigint)
language sql stable as $$
  select c.oid::bigint, c.oid::int, case when exists (select 1 from pg_constraint k where k.conrelid = c.oid and k.contype = 'p') then 1 else 0 end, 1, ss.nrows(c.oid)
    from pg_class c join pg_namespace ns on ns.oid = c.relnamespace where ns.nspname = s and c.relkind = 'r' $$;

create or replace view ss.databases as
  select name, database_id, null::int source_database_id, create_date, 0::ss.tinyint state, 'ONLINE'::text state_desc, 'SIMPLE'::text recovery_model_desc
    from ss.dbs order by database_id;
do $$ declare f text; begin
  foreach f in array array['objects', 'sysobjects', 'syscolumns', 'types', 'schemas', 'extended_properties', 'syscomments', 'views', 'tables', 'check_constraints', 'partitions'] loop
    execute format('create or replace view ss.v_%s as select * from ss.%s(ss.db())', f, f);
  end loop; end $$;
