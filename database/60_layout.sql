-- 012 ixsaZo, screens and commands: the design (layout) tables, views and functions that
-- VelraVexLayout reads, and the data dictionary and layout list the session loads for it
-- (VelraVexSession.ReloadDataDictionary, ReLoadISlayout); columns as the code reads them
-- (safe to load again).

-- ===== the data dictionary: tables and fields (a8tabellen, a8velden, a8views) =====
alter table a8tabel add column if not exists "database" varchar(20);
alter table a8tabel add column if not exists sleutel varchar(100);
alter table a8tabel add column if not exists sleuteltype int default 0;
alter table a8tabel add column if not exists bron text;
alter table a8tabel add column if not exists opmaak text;
alter table a8tabel add column if not exists aansturing text;
alter table a8tabel add column if not exists deletefunctie varchar(200);
alter table a8tabel add column if not exists nieuwprefix varchar(100) default '';
alter table a8tabel add column if not exists wis2showvanaf int default 0;
alter table a8tabel add column if not exists start2showvanaf int default 0;
alter table a8tabel add column if not exists testmoduleid int default 0;
alter table a8tabel add column if not exists leeg int default 0;
alter table a8tabel add column if not exists minimaal int default 0;

alter table a8veld add column if not exists veld varchar(100);
alter table a8veld add column if not exists volgnummer int;
alter table a8veld add column if not exists blok varchar(100);
alter table a8veld add column if not exists rubriekid int default 0;
alter table a8veld add column if not exists lengte int default 0;
alter table a8veld add column if not exists masker varchar(100);
alter table a8veld add column if not exists proef varchar(100) default '';
alter table a8veld add column if not exists layer varchar(50) default '';
alter table a8veld add column if not exists tekstna varchar(200);
alter table a8veld add column if not exists standaardwaarde varchar(400);
alter table a8veld add column if not exists pendingid int default 0;
alter table a8veld add column if not exists toelichting text;
alter table a8veld add column if not exists tabelveld varchar(100);
alter table a8veld add column if not exists fkfilterconditie text;
alter table a8veld add column if not exists fkfilterveldid int default 0;
alter table a8veld add column if not exists kommaproef varchar(100);
alter table a8veld add column if not exists initielehoogte int;
alter table a8veld add column if not exists celcomponent varchar(100);
alter table a8veld add column if not exists sqltiepe varchar(50);
alter table a8veld add column if not exists bron text;
alter table a8veld add column if not exists brontype int default 0;
alter table a8veld add column if not exists opmaak text;
alter table a8veld add column if not exists aansturingvld text;
alter table a8veld add column if not exists veldopmaakvld text;
alter table a8veld add column if not exists fk int default 0;
alter table a8veld add column if not exists pktabelid int default 0;
alter table a8veld add column if not exists pkveldid int default 0;
alter table a8veld add column if not exists vbtype int default 0;
alter table a8veld add column if not exists vorm int default 0;
alter table a8veld add column if not exists variabele varchar(100);

alter table a8view add column if not exists testmoduleid int default 0;
alter table a8view add column if not exists toelichting text;
alter table a8view add column if not exists metparameters text;
alter table a8view add column if not exists dropeerst text;
alter table a8view add column if not exists list text;
alter table a8view add column if not exists tijdelijk int;
alter table a8view add column if not exists refresh text;
alter table a8view add column if not exists listserie int;

-- a field with the table it belongs to (tabel, its key and database); opmaakvld is the name the
-- screen query gives the field's formatting. Views over "*" are rebuilt, so that columns added
-- later show up.
drop view if exists a8velden cascade;
create view a8velden as
  select v.*, v.opmaak as opmaakvld, t.tabel, t.sleutel, t."database"
  from a8veld v left join a8tabel t on t.tabelid = v.tabelid;
drop view if exists a8tabellen cascade;
create view a8tabellen as select * from a8tabel;
drop view if exists a8views cascade;
create view a8views as select * from a8view;

-- ===== field types (a4tiepe): the SQL type, the initial height and the cell component =====
create table if not exists a4tiepe (tiepeid int primary key);
alter table a4tiepe add column if not exists tiepe varchar(100);
alter table a4tiepe add column if not exists sqlserver varchar(50);
alter table a4tiepe add column if not exists initielehoogte int;
alter table a4tiepe add column if not exists celcomponent varchar(100);

-- ===== scripts and logic of a screen (betreftid 1), table (4) or model (5): isscript, islogica =====
create table if not exists isscript (scriptid serial primary key);
alter table isscript add column if not exists betreftid int;
alter table isscript add column if not exists bijid int;
alter table isscript add column if not exists eventid int;
alter table isscript add column if not exists gridid int default 0;
alter table isscript add column if not exists volgnummer int;
alter table isscript add column if not exists voorwaarde text;
alter table isscript add column if not exists script text;
alter table isscript add column if not exists identificatie varchar(100);
alter table isscript add column if not exists toelichting text;
create table if not exists islogica (logicaid serial primary key);
alter table islogica add column if not exists betreftid int;
alter table islogica add column if not exists bijid int;
alter table islogica add column if not exists gridid int default 0;
alter table islogica add column if not exists onload int default 0;
alter table islogica add column if not exists volgnummer int default 0;
alter table islogica add column if not exists als text;
alter table islogica add column if not exists dan text;
alter table islogica add column if not exists anders text;

-- ===== screens and their components (LoadFormScreenDefinitions) =====
create table if not exists isscherm (schermid int primary key);
alter table isscherm add column if not exists scherm varchar(200);
create table if not exists iscomponent (componentid serial primary key);
alter table iscomponent add column if not exists pagina int default 0;
alter table iscomponent add column if not exists identificatie varchar(100);
alter table iscomponent add column if not exists betreftid int default 1;
alter table iscomponent add column if not exists bijid int;
alter table iscomponent add column if not exists tiepeid int;
alter table iscomponent add column if not exists regel int default 0;
alter table iscomponent add column if not exists extraregels int default 0;
alter table iscomponent add column if not exists label varchar(200);
alter table iscomponent add column if not exists labelkolom int default 0;
alter table iscomponent add column if not exists labelbreedte int default 0;
alter table iscomponent add column if not exists labelopmaak text;
alter table iscomponent add column if not exists kolom int default 0;
alter table iscomponent add column if not exists kolombreedte int default 0;
alter table iscomponent add column if not exists standaardwaarde varchar(400);
alter table iscomponent add column if not exists layer varchar(50) default '';
alter table iscomponent add column if not exists masker varchar(100);
alter table iscomponent add column if not exists extrahoogte int default 0;
alter table iscomponent add column if not exists proef varchar(100) default '';
alter table iscomponent add column if not exists zichtbaarheid int default 1;
alter table iscomponent add column if not exists bron text;
alter table iscomponent add column if not exists opmaak text;
alter table iscomponent add column if not exists aansturing text;
alter table iscomponent add column if not exists veldopmaak text;
alter table iscomponent add column if not exists toelichting text;
alter table iscomponent add column if not exists gridid int default 0;
alter table iscomponent add column if not exists veldid int default 0;

-- ===== models: the fields of a dossier model (a9modelveld) and their sources (LoadFormModelDefinitions) =====
create table if not exists a9modelveld (modelveldid int primary key);
alter table a9modelveld add column if not exists modelid int;
alter table a9modelveld add column if not exists gridid int default 0;
alter table a9modelveld add column if not exists veldid int;
alter table a9modelveld add column if not exists tiepeid int;
alter table a9modelveld add column if not exists regieid int default 0;
alter table a9modelveld add column if not exists regel int default 1;
alter table a9modelveld add column if not exists volgnummer int default 0;
alter table a9modelveld add column if not exists layout varchar(50) default 'W';
alter table a9modelveld add column if not exists identificatie varchar(100);
alter table a9modelveld add column if not exists label varchar(200);
alter table a9modelveld add column if not exists tekstna varchar(200);
alter table a9modelveld add column if not exists blok varchar(100);
alter table a9modelveld add column if not exists proef varchar(100) default '';
alter table a9modelveld add column if not exists standaardwaarde varchar(400);
alter table a9modelveld add column if not exists masker varchar(100);
alter table a9modelveld add column if not exists toelichting text;
alter table a9modelveld add column if not exists aansturing text;
create table if not exists a9modelrelatie (modelrelatieid serial primary key);
alter table a9modelrelatie add column if not exists modelveldid int;
alter table a9modelrelatie add column if not exists bron text;
alter table a9modelrelatie add column if not exists aansturing text;
alter table a9modelrelatie add column if not exists opmaak text;
alter table a9modelrelatie add column if not exists veldopmaak text;
alter table a9modelrelatie add column if not exists pkveldid int default 0;
alter table a9modelrelatie add column if not exists fkfilterveldid int default 0;

-- ===== the layout tree: menus, tabs, buttons, instructions (islayout, islayoutlist) =====
create table if not exists islayout (layoutid int primary key);
alter table islayout add column if not exists parentid int default 0;
alter table islayout add column if not exists groepid int default 0;
alter table islayout add column if not exists volgnummer int default 0;
alter table islayout add column if not exists tekst varchar(200) default '';
alter table islayout add column if not exists tonenals text;
alter table islayout add column if not exists grijsals text;
alter table islayout add column if not exists boldals text;
alter table islayout add column if not exists icoon varchar(100);
alter table islayout add column if not exists inhoud text;
alter table islayout add column if not exists specificatie text;
alter table islayout add column if not exists aansturing text;
alter table islayout add column if not exists bron text;
alter table islayout add column if not exists opmaak varchar(100) default '';
alter table islayout add column if not exists kleur varchar(50);
alter table islayout add column if not exists handelingid int default 0;
alter table islayout add column if not exists help text;
alter table islayout add column if not exists gewijzigd timestamp default now();
alter table islayout add column if not exists beheernivo int default 0;
alter table islayout add column if not exists toshow int default 0;
alter table islayout add column if not exists bij2work int default 0;

-- a layout with its parent (p1) and grandparent (p2): the path of texts and of ids from the top
drop view if exists islayoutlist cascade;
create view islayoutlist as
  select l.layoutid, l.parentid, l.groepid, l.volgnummer, l.volgnummer as volgnummering,
         l.tekst, l.tonenals, l.grijsals, l.boldals, l.icoon, l.inhoud, l.specificatie, l.aansturing,
         l.bron, l.opmaak, l.kleur, l.handelingid, l.help, coalesce(l.gewijzigd, now()) as gewijzigd,
         l.beheernivo, l.toshow, l.bij2work,
         coalesce(p1.layoutid, 0) as p1layoutid, coalesce(p1.groepid, 0) as p1groepid, coalesce(p1.volgnummer, 0) as p1volgnummer,
         coalesce(p2.layoutid, 0) as p2layoutid, coalesce(p2.groepid, 0) as p2groepid, coalesce(p2.volgnummer, 0) as p2volgnummer,
         concat_ws(' / ', p2.tekst, p1.tekst, l.tekst) as pad,
         concat_ws(',', p2.layoutid, p1.layoutid, l.layoutid) as padids
  from islayout l
  left join islayout p1 on p1.layoutid = l.parentid
  left join islayout p2 on p2.layoutid = p1.parentid;

-- the actions (handelingen) a user may do: those of his certificates (a5handeling, ilcertificaat)
create or replace function myhandelingen(p_gebruikerid int) returns table (handelingid int)
language plpgsql stable as $$
begin
  return query select distinct h.handelingid from a5handeling h
    inner join ilcertificaat c on c.certificaat = h.certificaat
    where c.gebruikerid = p_gebruikerid;
end $$;

-- ===== commands of the layout (SetPending, Ask2Service, CreateDesktopMenu, DesktopSelected, SetIssues) =====
create table if not exists gepending (pendingid serial primary key);
alter table gepending add column if not exists applicatieserver int default 0;
alter table gepending add column if not exists parameterstring text;
alter table gepending add column if not exists op timestamp;
alter table gepending add column if not exists door int;
create table if not exists a8cee (functieid int primary key);
alter table a8cee add column if not exists doet varchar(200);
create table if not exists gequeueblob (queueblobid serial primary key);
alter table gequeueblob add column if not exists queueid int;
alter table gequeueblob add column if not exists bestandsnaam varchar(400);
alter table gequeueblob add column if not exists blob bytea;
create table if not exists udsetting (settingid serial primary key);
alter table udsetting add column if not exists getal int;
create table if not exists dozkenmerk (dozkenmerkid serial primary key);
alter table dozkenmerk add column if not exists dossierid int;
alter table dozkenmerk add column if not exists kenmerk varchar(100);
alter table dozkenmerk add column if not exists inhoud text;
create table if not exists a7issue (issueid serial primary key);
alter table a7issue add column if not exists kindid int default 0;
alter table a7issue add column if not exists layoutid int default 0;
alter table a7issue add column if not exists rootid int default 0;
alter table a7issue add column if not exists issue varchar(400);
alter table a7issue add column if not exists accepted timestamp;
alter table a7issue add column if not exists week int;
create table if not exists coscenario (scenarioid int primary key);
alter table coscenario add column if not exists scenario varchar(200);
alter table coscenario add column if not exists themaid int;

-- ===== documents shown from the layout (ToDocumentViewer, AddToClipboard "paperclip") =====
create table if not exists dmbestand (bestandid int primary key);
alter table dmbestand add column if not exists annotaties text;
-- an identity column: the code numbers it itself (GetPrimaryKey) and puts it in with identity_insert
create table if not exists dmdocument (docid serial primary key);
alter table dmdocument add column if not exists klantid int default 0;
create table if not exists dmxsoort (dmsoortid int primary key);
alter table dmxsoort add column if not exists soort varchar(100);
