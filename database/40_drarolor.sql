-- 013 DraroLor (vendor message exchange): the tables DraroLorTask reads and writes.
-- a2database is shared with other parts: created here only when missing, with the columns 013 reads.
create table if not exists a2database (zworkid int);
alter table a2database add column if not exists zworkid int;
alter table a2database add column if not exists activatiecode varchar(100);
alter table a2database add column if not exists databaseversie varchar(50);

-- messages to and from the vendor (Post2Work sends, InsertWsMessage receives)
create table if not exists wsbericht (
  wsberichtid serial primary key,
  betreftid int,
  datum timestamp,
  naam varchar(255),
  aan varchar(50),
  van int,
  inhoud text,
  versies varchar(255),
  content text,
  identificatie varchar(50),
  wstatusid int,
  gepubliceerd timestamp
);

-- files attached to a wsbericht: submap/bestandsnaam on disk
create table if not exists wsbijlage (
  wsbijlageid serial primary key,
  wsberichtid int,
  submap varchar(500),
  bestandsnaam varchar(255)
);

-- messages received from the vendor (Process2WorkMessage): updates, fixes, news, inquiries
create table if not exists udftplog (
  ftpid serial primary key,
  op timestamp,
  betreftid int,
  identificatie varchar(50),
  oudeversie varchar(50),
  naam varchar(255),
  wat text,
  content text,
  uitgevoerd timestamp,
  bestand varchar(255),
  map varchar(500)
);
