-- 006 priviVel: what its SQL maintenance functions read and write (safe to load again).
-- ResetTellers and RenumberPrimaryKey keep the highest key of a table in a8teller.hoogste.
alter table a8teller add column if not exists hoogste int default 0;
