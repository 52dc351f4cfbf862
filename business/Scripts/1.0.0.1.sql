-- Schema version 1.0.0.1: version table, generic classes, property, unit and categorical data types.
--
-- Split rule (DatabaseUpdater; every script follows it): a script is a list of statements, and a
-- statement ends on the first line whose text, trimmed, ends with ';'. Lines that start with '--'
-- (after leading blanks) and blank lines are dropped. So: end every statement with ';' at the end
-- of a line, never end a line inside a statement with ';', and put no comment after a ';'.
-- Each script runs in one transaction; the updater then stores the script's version (the file name)
-- in schema_version.

create table schema_version (
    product varchar(50) primary key,
    version varchar(32) not null,
    updated_at timestamptz not null default now());

create table generic_class (
    id uuid primary key,
    name varchar(50) not null,
    is_builtin boolean not null default false);

create unique index generic_class_name_key on generic_class (lower(name));

-- The built-in folder class (GenericClass.FOLDER_ID).
insert into generic_class (id, name, is_builtin) values ('f0a1de20-0000-4000-8000-000000000001', 'Folder', true);

create table unit_type (
    id uuid primary key,
    name varchar(50) not null,
    symbol varchar(20) not null default '',
    is_builtin boolean not null default false);

insert into unit_type (id, name, symbol, is_builtin) values
    ('c0000000-0000-4000-8000-000000000001', 'metre', 'm', true),
    ('c0000000-0000-4000-8000-000000000002', 'millimetre', 'mm', true),
    ('c0000000-0000-4000-8000-000000000003', 'square metre', 'm²', true),
    ('c0000000-0000-4000-8000-000000000004', 'kilogram', 'kg', true),
    ('c0000000-0000-4000-8000-000000000005', 'second', 's', true);

create table categorical_data_type (
    id uuid primary key,
    name varchar(100) not null,
    is_flags boolean not null default false);

create table categorical_data_type_value (
    categorical_data_type_id uuid not null references categorical_data_type (id) on delete cascade,
    code bigint not null,
    value varchar(255) not null,
    sort_order int not null default 0,
    primary key (categorical_data_type_id, code));

create table property_type (
    id uuid primary key,
    name varchar(50) not null,
    data_type int not null,
    categorical_data_type_id uuid references categorical_data_type (id),
    unit_type_id uuid references unit_type (id));

create unique index property_type_name_key on property_type (lower(name));

create table generic_class_property (
    id uuid primary key,
    generic_class_id uuid not null references generic_class (id) on delete cascade,
    property_type_id uuid not null references property_type (id),
    sort_order int not null,
    min_string_length int not null default 0,
    max_string_length int not null default 0,
    min_integer_value bigint,
    max_integer_value bigint,
    min_decimal_value numeric,
    max_decimal_value numeric,
    is_deprecated boolean not null default false,
    unique (generic_class_id, property_type_id));
