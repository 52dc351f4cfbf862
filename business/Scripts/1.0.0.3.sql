-- Schema version 1.0.0.3: report templates with their fields and options, and the site's named
-- folders. Follows the split rule at the top of 1.0.0.1.sql.

-- report_template_type_key: ReportTemplateType.Key; paper_size, page_orientation: the enums' values.
create table report_template (
    id uuid primary key,
    report_template_type_key int not null,
    name varchar(50) not null,
    title varchar(100) not null default '',
    areas text not null default '',
    paper_size int not null default 0,
    page_orientation int not null default 0);

create index report_template_type_key on report_template (report_template_type_key);

create table report_template_field (
    report_template_id uuid not null references report_template (id) on delete cascade,
    name varchar(100) not null,
    header varchar(50) not null default '',
    is_visible boolean not null default false,
    alignment_horizontal int not null default 0,
    sort_order int not null,
    primary key (report_template_id, name));

create table report_template_option (
    report_template_id uuid not null references report_template (id) on delete cascade,
    option int not null,
    value text not null default '',
    primary key (report_template_id, option));

-- Named base folders for site-folder-relative paths; filled by SQL.
create table site_configuration_folder (
    name varchar(100) primary key,
    path text not null);
