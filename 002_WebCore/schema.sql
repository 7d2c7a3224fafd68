-- The project's database, for PostgreSQL (the engine behind stubs/SqlServer here): the tables,
-- the udp_* procedures as functions of the same names, the ServerAction rows and seed data.
-- Load it into an empty database: psql -v ON_ERROR_STOP=1 -f schema.sql

create table account (
    id serial primary key,
    email text not null unique,
    name text not null,
    pwd text not null,                              -- md5 of the password
    pwd_generated boolean not null default false,   -- must be changed at the next sign-in
    role_id int not null,
    is_active boolean not null default true,
    created_at timestamptz not null default now(),
    created_by text
);

-- What SQL Server's database mail would send; nothing sends it here.
create table mail_outbox (
    id serial primary key,
    recipient text not null,
    subject text not null,
    body text not null,
    created_at timestamptz not null default now()
);

create table cost_item (
    id int primary key,
    cost_name text not null,
    item_name text not null,
    parent_id int not null default 0,
    item_desc text,
    item_order int not null default 0,
    attribute int not null default 0,
    is_active boolean not null default true,
    is_default boolean not null default false,
    created_at timestamptz not null default now(),
    created_by text not null default 'system'
);

create table form_data (
    id serial primary key,
    fname text, sname text, email text, phone text, gender int, profession text,
    work_difficult int, dog int, married int, reason int, disease text, age int,
    created_at timestamptz not null default now(),
    created_by text
);

create table helptext (
    id serial primary key,
    msg_identify text not null,
    msg text, msg_desc text, hint text, info text,
    reason_type_id int not null default 0,
    disease_type_id int not null default 0,
    disease2_type_id int not null default 0,
    created_at timestamp not null default localtimestamp,
    created_by text
);

-- First names in the nominative (name1) and the vocative (name5); gender 0 man, 1 woman.
create table names (gender int not null, name1 text not null, name5 text not null);

create table product (
    id serial primary key,
    product text not null unique,
    product_text text,
    disease1 int not null default 0,
    disease2 int not null default 0,
    created_at timestamp not null default localtimestamp,
    created_by text not null default 'system'
);

-- The product (product_pck) for a reason (d1) and two diseases (d2, d3).
create table process_flow (
    id serial primary key,
    d1 int not null, d2 int not null, d3 int not null,
    product_pck text not null references product(product),
    created_at timestamptz not null default now(),
    created_by text not null default 'system'
);

create table ServerAction (
    id serial primary key,
    action_name text not null unique,
    action_desc text,
    action_cont text not null,
    created_at timestamp not null default localtimestamp,
    created_by text
);

create function udp_account_validate(username text, password text) returns table(name text, role_id int)
language plpgsql as $$
declare a account;
begin
    select * into a from account where email = username and is_active;
    if a.id is null or a.pwd <> md5(password) then
        raise exception 'Neplatné přihlašovací jméno nebo heslo.';
    end if;
    if a.pwd_generated then
        raise exception 'Změnit heslo: přihlašujete se vygenerovaným heslem.';
    end if;
    return query select a.name, a.role_id;
end $$;

create function udp_account_change_pwd(username text, password text, oldpass text) returns void
language plpgsql as $$
begin
    if not exists (select 1 from account where email = username and pwd = md5(oldpass)) then
        raise exception 'Původní heslo není správné.';
    end if;
    if length(coalesce(password, '')) < 6 then
        raise exception 'Minimální délka hesla je 6 znaků.';
    end if;
    update account set pwd = md5(password), pwd_generated = false where email = username;
end $$;

create function udp_account_select(account_name text default null)
returns table(id int, email text, name text, role_id int, is_active boolean, created_at timestamptz, created_by text)
language sql as $$
    select a.id, a.email, a.name, a.role_id, a.is_active, a.created_at, a.created_by
    from account a where $1 is null or a.name = $1 order by a.id
$$;

-- Gives the account a generated password and queues it for the user.
create function udp_account_new_pwd(account text) returns void
language plpgsql as $$
#variable_conflict use_variable
declare new_pwd text := substr(md5(random()::text), 1, 8);
begin
    update account set pwd = md5(new_pwd), pwd_generated = true where email = account;
    if not found then
        raise exception 'Účet % neexistuje.', account;
    end if;
    insert into mail_outbox(recipient, subject, body)
    values (account, 'Call Script: heslo', 'Vaše heslo do aplikace Call Script: ' || new_pwd);
end $$;

create function udp_account_add(username text, email text, name text, role_id int) returns void
language plpgsql as $$
#variable_conflict use_variable
begin
    if exists (select 1 from account a where a.email = email) then
        raise exception 'Účet s e-mailem % již existuje.', email;
    end if;
    insert into account(email, name, pwd, role_id, created_by) values (email, name, '', role_id, username);
    perform udp_account_new_pwd(email);
end $$;

create function udp_account_delete(id int, username text) returns void
language sql as $$
    delete from account a where a.id = $1
$$;

create function udp_account_reset_pwd(username text, account text) returns void
language sql as $$
    select udp_account_new_pwd($2)
$$;

-- field_list, where and order arrive as SQL text; the list's name is a parameter.
create function udp_cost_select(cost_name text, field_list text default null, "where" text default null, "order" text default null)
returns refcursor
language plpgsql as $$
declare c refcursor;
begin
    open c for execute format('select %s from cost_item where cost_name = $1%s order by %s',
        coalesce(field_list, '*'), coalesce(' and (' || "where" || ')', ''), coalesce("order", 'item_order, id'))
        using cost_name;
    return c;
end $$;

create function udp_formdata_save(username text, fname text default null, sname text default null,
    email text default null, phone text default null, gender int default null, profession text default null,
    work_difficult int default null, dog int default null, married int default null, reason int default null,
    disease text default null, age int default null) returns void
language plpgsql as $$
begin
    if coalesce(fname, '') = '' or coalesce(sname, '') = '' then
        raise exception 'Vyplňte jméno a příjmení klienta.';
    end if;
    insert into form_data(fname, sname, email, phone, gender, profession, work_difficult, dog, married, reason, disease, age, created_by)
    values (fname, sname, email, phone, gender, profession, work_difficult, dog, married, reason, disease, age, username);
end $$;

-- Two result sets: the help texts, then the first names with their vocatives.
create function udp_helptext() returns setof refcursor
language plpgsql as $$
declare texts refcursor := 'helptext'; first_names refcursor := 'names';
begin
    open texts for select id, msg_identify, msg, msg_desc, hint, info, reason_type_id, disease_type_id,
        disease2_type_id, created_at, created_by from helptext order by id;
    return next texts;
    open first_names for select gender, name1, name5 from names;
    return next first_names;
end $$;

-- Inserts (id 0) or updates; returns the row's id.
create function udp_helptext_save(id int, msg_identify text, username text, msg text default null, msg_desc text default null,
    reason_id int default 0, disease_id int default 0, disease2_id int default 0) returns int
language plpgsql as $$
#variable_conflict use_variable
declare saved int;
begin
    if id = 0 then
        insert into helptext(msg_identify, msg, msg_desc, reason_type_id, disease_type_id, disease2_type_id, created_by)
        values (msg_identify, msg, msg_desc, reason_id, disease_id, disease2_id, username) returning helptext.id into saved;
    else
        update helptext h set msg_identify = msg_identify, msg = msg, msg_desc = msg_desc, reason_type_id = reason_id,
            disease_type_id = disease_id, disease2_type_id = disease2_id where h.id = id returning h.id into saved;
        if saved is null then
            raise exception 'Text % neexistuje.', id;
        end if;
    end if;
    return saved;
end $$;

create function udp_helptext_delete(id int) returns void
language sql as $$
    delete from helptext h where h.id = $1
$$;

create function udp_process_flow()
returns table(id int, d1 int, d2 int, d3 int, product_pck text, created_at timestamptz, created_by text)
language sql as $$
    select id, d1, d2, d3, product_pck, created_at, created_by from process_flow order by id
$$;

create function udp_product()
returns table(id int, product text, product_text text, disease1 int, disease2 int, created_at timestamp, created_by text)
language sql as $$
    select id, product, product_text, disease1, disease2, created_at, created_by from product order by id
$$;

-- Inserts (id 0) or updates an action definition.
create function udp_serveraction_add(id int, action_name text, action_cont text, username text, action_desc text) returns void
language plpgsql as $$
#variable_conflict use_variable
begin
    if id > 0 then
        update ServerAction s set action_name = action_name, action_desc = action_desc, action_cont = action_cont,
            created_by = username where s.id = id;
    else
        insert into ServerAction(action_name, action_desc, action_cont, created_by) values (action_name, action_desc, action_cont, username);
    end if;
end $$;

insert into ServerAction(action_name, action_desc, action_cont, created_by)
select v.n, v.d, format('<ActionContent><RequestType>SPR</RequestType><CommandText>%s</CommandText><ResponseType>%s</ResponseType><ActionParams /></ActionContent>', v.n, v.r), 'system'
from (values
    ('udp_account_validate', 'Ověření uživatele', 'Data'),
    ('udp_account_change_pwd', 'Změna hesla', 'None'),
    ('udp_account_select', 'Seznam účtů', 'Data'),
    ('udp_account_add', 'Nový účet', 'None'),
    ('udp_account_delete', 'Odstranění účtu', 'None'),
    ('udp_account_reset_pwd', 'Reset hesla', 'None'),
    ('udp_cost_select', 'Položky číselníku', 'Data'),
    ('udp_formdata_save', 'Uložení formuláře', 'None'),
    ('udp_helptext', 'Nápovědné texty a oslovení', 'Data'),
    ('udp_helptext_save', 'Uložení nápovědného textu', 'Retval'),
    ('udp_helptext_delete', 'Odstranění nápovědného textu', 'None'),
    ('udp_process_flow', 'Procesy', 'Data'),
    ('udp_product', 'Produkty', 'Data'),
    ('udp_serveraction_add', 'Uložení akce', 'None')
) v(n, d, r);

-- Seed data. The administrator signs in as admin with the password admin123.
insert into account(email, name, pwd, role_id, created_by) values ('admin', 'Administrátor', md5('admin123'), 1, 'system');

insert into cost_item(id, cost_name, item_name, item_order) values
    (1, 'role', 'Administrátor', 1), (2, 'role', 'Operátor', 2),
    (11, 'work_difficulty', 'Lehká', 1), (12, 'work_difficulty', 'Střední', 2), (13, 'work_difficulty', 'Těžká', 3),
    (21, 'reason', 'Bolest zad', 1), (22, 'reason', 'Únava', 2), (23, 'reason', 'Prevence', 3),
    (31, 'disease', 'Žádné', 1), (32, 'disease', 'Cukrovka', 2), (33, 'disease', 'Vysoký tlak', 3), (34, 'disease', 'Alergie', 4);

insert into names(gender, name1, name5) values
    (0, 'Jan', 'Jane'), (0, 'Petr', 'Petře'), (0, 'Pavel', 'Pavle'), (0, 'Tomáš', 'Tomáši'), (0, 'Martin', 'Martine'),
    (1, 'Jana', 'Jano'), (1, 'Eva', 'Evo'), (1, 'Marie', 'Marie'), (1, 'Petra', 'Petro'), (1, 'Lucie', 'Lucie');

insert into helptext(msg_identify, msg, msg_desc, hint, info, reason_type_id, disease_type_id, disease2_type_id, created_by) values
    ('zada', 'Nabídněte konzultaci s fyzioterapeutem.', 'Klient trpí bolestí zad bez dalších onemocnění.', 'Zeptejte se na druh zaměstnání.', 'Cvičení zad zmírňuje obtíže.', 21, 31, 31, 'system'),
    ('zada_cukrovka', 'Nabídněte konzultaci a dietní plán.', 'Bolest zad u klienta s cukrovkou.', 'Ověřte léčbu cukrovky.', 'Pohyb pomáhá i při cukrovce.', 21, 32, 31, 'system'),
    ('unava', 'Doporučte vyšetření krevního obrazu.', 'Klient je dlouhodobě unavený.', 'Zeptejte se na spánek.', 'Únava může mít mnoho příčin.', 22, 31, 31, 'system'),
    ('prevence', 'Nabídněte preventivní prohlídku.', 'Klient se zajímá o prevenci.', 'Zeptejte se na poslední prohlídku.', 'Prevence šetří zdraví.', 23, 31, 31, 'system');

insert into product(product, product_text, disease1, disease2) values
    ('Záda Plus', 'Balíček deseti cvičení s fyzioterapeutem.', 31, 31),
    ('Záda Dia', 'Cvičení s fyzioterapeutem a dietní poradenství.', 32, 31),
    ('Vitalita', 'Vyšetření krevního obrazu a konzultace s lékařem.', 31, 31),
    ('Prevence', 'Komplexní preventivní prohlídka.', 31, 31);

insert into process_flow(d1, d2, d3, product_pck) values
    (21, 31, 31, 'Záda Plus'), (21, 32, 31, 'Záda Dia'), (22, 31, 31, 'Vitalita'), (23, 31, 31, 'Prevence');
