-- Part of the SQL Server stand-in (stubs/SqlServer): what the stand-in defines in its PostgreSQL
-- database before it runs Database/*.sql, so that T-SQL built-ins and conversions that the
-- translation keeps as written behave as in SQL Server.
CREATE SCHEMA dbo;
CREATE SCHEMA sys;

-- Case-insensitive comparison for catalog names (SQL Server's default collation).
CREATE COLLATION ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);

CREATE VIEW sys.objects AS
SELECT c.relname::varchar COLLATE ci AS name,
       (CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END)::varchar COLLATE ci AS type,
       c.oid::integer AS object_id
FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
WHERE n.nspname IN ('dbo', 'ast') AND c.relkind IN ('r', 'v');

-- bit columns are boolean: integers 0/1 are accepted where SQL Server accepts them.
UPDATE pg_cast SET castcontext = 'a'
WHERE (castsource, casttarget) IN (('integer'::regtype, 'boolean'::regtype), ('boolean'::regtype, 'integer'::regtype));

CREATE FUNCTION public.bool_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)';
CREATE FUNCTION public.int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) = $2';
CREATE FUNCTION public.bool_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)';
CREATE FUNCTION public.int_ne_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) <> $2';
CREATE OPERATOR public.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = public.bool_eq_int, COMMUTATOR = =);
CREATE OPERATOR public.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = public.int_eq_bool, COMMUTATOR = =);
CREATE OPERATOR public.<> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = public.bool_ne_int, COMMUTATOR = <>);
CREATE OPERATOR public.<> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = public.int_ne_bool, COMMUTATOR = <>);

-- A number given to LTRIM/RTRIM is converted to its text, and a string compared with an integer is
-- converted to the integer, as in SQL Server.
CREATE FUNCTION public.ltrim(numeric) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT ltrim($1::text)';
CREATE FUNCTION public.rtrim(numeric) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT rtrim($1::text)';
CREATE FUNCTION public.text_eq_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT CAST($1 AS integer) = $2';
CREATE FUNCTION public.int_eq_text(integer, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = CAST($2 AS integer)';
CREATE OPERATOR public.= (LEFTARG = text, RIGHTARG = integer, FUNCTION = public.text_eq_int, COMMUTATOR = =);
CREATE OPERATOR public.= (LEFTARG = integer, RIGHTARG = text, FUNCTION = public.int_eq_text, COMMUTATOR = =);

-- '+' on strings concatenates.
CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);

CREATE FUNCTION public.isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
CREATE FUNCTION public.isnull(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2 <> 0)';
CREATE FUNCTION public.newid() RETURNS uuid LANGUAGE sql VOLATILE AS 'SELECT gen_random_uuid()';
CREATE FUNCTION public.getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp';
CREATE FUNCTION public.len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim($1))';
CREATE FUNCTION public.isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS
$$SELECT CASE WHEN $1 ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][-+]?[0-9]+)?\s*$' THEN 1 ELSE 0 END$$;
CREATE FUNCTION public.try_int(text) RETURNS integer LANGUAGE sql IMMUTABLE AS
$$SELECT CASE WHEN $1 ~ '^\s*[-+]?[0-9]{1,18}\s*$' THEN
           CASE WHEN CAST($1 AS bigint) BETWEEN -2147483648 AND 2147483647 THEN CAST(CAST($1 AS bigint) AS integer) END
       END$$;
CREATE FUNCTION public.datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS
$$SELECT CASE $1
    WHEN 'day' THEN CAST($3 AS date) - CAST($2 AS date)
    WHEN 'month' THEN (EXTRACT(YEAR FROM $3) * 12 + EXTRACT(MONTH FROM $3) - EXTRACT(YEAR FROM $2) * 12 - EXTRACT(MONTH FROM $2))::integer
    WHEN 'year' THEN (EXTRACT(YEAR FROM $3) - EXTRACT(YEAR FROM $2))::integer
  END$$;
