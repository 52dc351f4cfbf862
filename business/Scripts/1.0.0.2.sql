-- Schema version 1.0.0.2: projects, jobs, drawings and the generic objects of a project with
-- their property values. Follows the split rule at the top of 1.0.0.1.sql.

create table project (
    id uuid primary key,
    number varchar(50) not null default '',
    name varchar(255) not null default '',
    internal_name varchar(255) not null default '',
    folder_path text not null default '');

create table job (
    id uuid primary key,
    project_id uuid not null references project (id) on delete cascade,
    number varchar(50) not null default '',
    name varchar(255) not null default '',
    internal_name varchar(255) not null default '');

create index job_project_id on job (project_id);

create table drawing (
    id uuid primary key,
    job_id uuid not null references job (id) on delete cascade,
    number varchar(100) not null);

create index drawing_job_id on drawing (job_id);

-- object_type: GenericObjectType (0 = project). Deleting an object deletes its descendants and values.
create table generic_object (
    id uuid primary key,
    object_type int not null,
    project_id uuid not null references project (id) on delete cascade,
    parent_generic_object_id uuid references generic_object (id) on delete cascade,
    generic_class_id uuid not null references generic_class (id),
    name varchar(255) not null);

create index generic_object_project_id on generic_object (project_id);

create index generic_object_parent_id on generic_object (parent_generic_object_id);

create table generic_object_value (
    generic_object_id uuid not null references generic_object (id) on delete cascade,
    generic_class_property_id uuid not null references generic_class_property (id) on delete cascade,
    string_value text,
    integer_value bigint,
    decimal_value numeric,
    date_value timestamp,
    bool_value boolean,
    guid_value uuid,
    primary key (generic_object_id, generic_class_property_id));

create index generic_object_value_property_id on generic_object_value (generic_class_property_id);
