/*
 * Applies database patches in a fixed order. Each step looks up a metadata row by name, and only
 * if it is absent does it take a new key and insert the row with SQL DDL stored as text in its
 * sqlserver column. It then reads that text back and executes it to create the object. Because of
 * these name checks, a step whose row already exists does nothing on a later run. The version
 * string decides the branches: one step is skipped entirely unless the version starts with "23",
 * and the other picks between two column layouts.
 */
using _selraLio.Interfaces;

namespace _synoNor
{
    /// <summary>
    /// Holds no state; all work goes through the ISqlBase passed in.
    /// </summary>
    public static class DatabaseUpdate
    {
        /// <summary>
        /// Wijzigingen aanbrengen aan de database
        /// </summary>
        public static void UpdateDatabase(ISqlBase sqlBase)
        {
            // Procedure patches run first; an early return from Update260226 does not stop
            // Update260227, which runs for every version.
            Update260226(sqlBase);
            Update260227(sqlBase);
        }

        /// <summary>
        /// Registers and creates three patch procedures, but only on databases whose version string
        /// starts with "23"; the procedures are created here, never executed.
        /// </summary>
        private static void Update260226(ISqlBase sqlBase)
        {
            // Any other version leaves the method before any check, so none of the three
            // procedures is registered; under a debugger it first pauses so that path is noticed.
            if (!sqlBase.DBVersion.StartsWith("23"))
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                return;
            }

            //toevoegen stored procedure
            if (sqlBase.RetrieveScalar<int>("select count(*) from a8storedprocedure where naam = 'patchControleerAfgeslotenTaken'") == 0)
            {
                // The key is taken only after the name check fails, so no key is used up when the
                // row already exists.
                int storedProcedureId = sqlBase.GetPrimaryKey("a8storedprocedure");
                // The procedure text sits inside a SQL string literal, so any quote in it must be
                // doubled. This procedure walks actions whose latest log has logmeldingid 0 and a
                // non-null datumingediend on a joined form. It deletes their 0-status logs, then
                // restores actiestatus and lastlogid from the highest remaining log. Example: logs
                // 10 (status 5) and 11 (status 0) leave log 10, so actiestatus becomes 5 and
                // lastlogid 10.
                _ = sqlBase.ExecuteQuery("INSERT INTO a8storedprocedure(storedid, naam, moduleid, volgnummer, toelichting, sqlserver, metparameters, wijziging, indexen, dropeerst) VALUES  \r\n" +
$"    ({ storedProcedureId}, 'patchControleerAfgeslotenTaken', 18, 1, 'controleer en corrigeer foutieve actielog regels en herstel actie status', " +
 "'create or alter procedure patchcontroleerafgeslotentaken \r\n" +
 "as \r\n" +
 "declare @actieid int \r\n" +
 "declare @maxLog int \r\n" +
 "declare @logstatus int \r\n" +
 "declare acties cursor for select a.actieid from tkactie a  \r\n" +
 "\t\t\t\t\t\tinner join tkactielog l on a.lastlogid = l.actielogid  \r\n" +
 "\t\t\t\t\t\tinner join wusformulier f on f.actieid = a.actieid  \r\n" +
 "\t\t\t\t\t\t--inner join wustaak t on t.actieid = a.actieid  \r\n" +
 "\t\t\t\t\t\twhere l.logmeldingid = 0 and datumingediend is not null \r\n" +
 "\r\n" +
 "open acties \r\n" +
 "fetch next from acties into @actieid \r\n" +
 "while @@fetch_status = 0 \r\n" +
 "begin \r\n" +
 "\tdelete from tkactielog where actieid = @actieid and logmeldingid = 0 \r\n" +
 "\tselect @maxLog = max(actielogid) from tkactielog where actieid = @actieid \r\n" +
 "\tselect @logstatus = logmeldingid from tkactielog where actielogid = @maxLog \r\n" +
 "\tupdate tkactie set actiestatus = @logstatus, status__kl1 = (select it.inhoud  from intaakstatus it where it.cid = @logstatus ) , lastlogid = @maxLog where actieid = @actieid \r\n" +
 "\tfetch next from acties into @actieid \r\n" +
 "end \r\n" +
 "close acties \r\n" +
 "deallocate acties', Null, Null, Null, Null)", "", true);

                // Reading the text back from the row just inserted, rather than reusing the C#
                // string, executes exactly what was stored, with the doubled quotes already
                // reduced to single ones.
                string sqlText = sqlBase.RetrieveScalar<string>($"select sqlserver from a8storedprocedure where storedid = {storedProcedureId}");
                // This execution is what creates or alters the procedure itself; the insert above
                // only records it.
                _ = sqlBase.ExecuteQuery(sqlText);
            }

            // The lookup name is all lowercase while the insert below uses mixed case, so this
            // check finds the row only where the database compares names case-insensitively.
            if (sqlBase.RetrieveScalar<int>("select count(*) from a8storedprocedure where naam = 'patchcontroleercorrecteontvangst'") == 0)
            {
                int storedProcedureId = sqlBase.GetPrimaryKey("a8storedprocedure");
                // The generated procedure picks actions with actiestatus 203 and no
                // datumingediend. For each, it takes the highest log id in the whole table plus
                // one, inserts a log with status 202, points the action at it and writes the same
                // id to a8tabel.laatste. Example: a table maximum of 500 gives log 501 and laatste
                // 501, and the next action in the cursor then gets 502.
                _ = sqlBase.ExecuteQuery("INSERT INTO a8storedprocedure(storedid, naam, volgnummer, toelichting, sqlserver, metparameters, wijziging, indexen, dropeerst) VALUES  \r\n" +
$"    ({ storedProcedureId}, 'patchControleerCorrecteOntvangst', 1, 'hersteld de verzonden status bij niet correct ontvangen formulieren door toezicht', " +
"'create or alter procedure patchcontroleerCorrecteOntvangst \r\n" +
"as \r\n" +
"declare @actieid int \r\n" +
"declare @maxLog int \r\n" +
"declare acties cursor for select a.actieid from tkactie a  \r\n" +
"\t\t\t\t\t\tinner join  tkactielog l on a.lastlogid = l.actielogid  \r\n" +
"\t\t\t\t\t\tinner join wusformulier f on f.actieid = a.actieid  \r\n" +
"\t\t\t\t\t\tinner join wustaak t on t.actieid = a.actieid  \r\n" +
"\t\t\t\t\t\twhere a.actiestatus = 203 and datumingediend is null \r\n" +
" \r\n" +
"open acties \r\n" +
"fetch next from acties into @actieid \r\n" +
"while @@fetch_status = 0 \r\n" +
"begin \r\n" +
"\tselect @maxLog = max(actielogid) from tkactielog \r\n" +
"\tset @maxLog = isnull(@maxLog, 0)+1 \r\n" +
"\tinsert tkactielog ( actielogid, actieid, logmeldingid, toelichting, op ) values ( @maxlog, @actieid, 202, ''Gecorrigeerd -> niet correct ontvangen'', getdate())  \r\n" +
"\tupdate tkactie set actiestatus = 202, lastlogid = @maxLog where actieid = @actieid \r\n" +
"\tupdate a8tabel set laatste = @maxLog where tabel = ''tkactielog'' \r\n" +
"\tfetch next from acties into @actieid \r\n" +
"end \r\n" +
"close acties \r\n" +
"deallocate acties', Null, Null, Null, Null)", "", true);

                string sqlText = sqlBase.RetrieveScalar<string>($"select sqlserver from a8storedprocedure where storedid = {storedProcedureId}");
                _ = sqlBase.ExecuteQuery(sqlText);
            }

            //sjabloonids bijwerken
            if (sqlBase.RetrieveScalar<int>("select count(*) from a8storedprocedure where naam = 'patchcontroleersjabloonids'") == 0)
            {
                int storedProcedureId = sqlBase.GetPrimaryKey("a8storedprocedure");
                // This procedure is a single UPDATE. It joins each form to the template with the
                // same identification and version, and overwrites the action's sjabloonid wherever
                // it differs, leaving rows that already match untouched.
                _ = sqlBase.ExecuteQuery("INSERT INTO a8storedprocedure(storedid, naam, volgnummer, toelichting, sqlserver, metparameters, wijziging, indexen, dropeerst) VALUES  \r\n" +
$"    ({storedProcedureId}, 'PatchControleerSjabloonids', 1, 'controleer of het juiste sjabloon gekoppeld is in de actieop basis vande opgegeven waardes in de wusformulier tabel', 'create or alter procedure patchcontroleersjabloonids \r\n" +
"as  \r\n" +
" update a set sjabloonid = s.sjabloonid from wusformulier f inner join wussjabloon s on f.sjabloonidentificatie = s.sjabloonidentificatie and f.sjabloonversie = s.versiemodel inner join tkactie a on f.actieid = a.actieid where a.sjabloonid != s.sjabloonid', Null, '20260226', Null, Null)", "", true);

                string sqlText = sqlBase.RetrieveScalar<string>($"select sqlserver from a8storedprocedure where storedid = {storedProcedureId}");
                _ = sqlBase.ExecuteQuery(sqlText);
            }
        }

        /// <summary>
        /// Registers the wusendobjects view for every database version, choosing the insert layout
        /// by version. Only when the view is new does it also register and add the statusid column
        /// on wusbeslissing.
        /// </summary>
        private static void Update260227(ISqlBase sqlBase)
        {
            // Everything below, including the column step, sits inside this check, so once the
            // view row exists a later run adds nothing here.
            if (sqlBase.RetrieveScalar<int>("select count(*) from a8view where naam = 'wusendobjects'") == 0)
            {
                int viewId = sqlBase.GetPrimaryKey("a8view");
                // Both branches insert the same view text; they differ only in columns, with the
                // non-"23" layout also filling moduleid and dontdrop.
                if (sqlBase.DBVersion.StartsWith("23"))
                {
                    // The view unions three selects, for tasks, forms and decisions, each tagged
                    // with its own inberichtid constant (3920, 3930, 3940) so a row shows its
                    // source. Each branch keeps only the latest notification per object, found via
                    // OUTER APPLY over max(volgnummer), and only when its gebeurtenis is 3, 5, 6
                    // or 7. The label comes from a4combo, the case from rlzaak, and stijl from the
                    // administration reached through the report's certificate. A missing link in
                    // any of these inner joins drops the row.
                    _ = sqlBase.ExecuteQuery("INSERT INTO a8view(viewid, naam, volgnummer, toelichting, sqlserver, metparameters, wijziging) VALUES  \r\n" +
    $"    ({viewId}, 'wusendobjects', 1, 'zoek alle wus objecten (taak, formulier, beslissing) die beeindigd zijn, of waarvoor de autohorisatie is ingetrokken', 'create or alter view wusendobjects as \r\n" +
    " select a4combo.inhoud as onderwerp, ad.stijl, gebeurtenis, 3920 as inberichtid, zaak as zaakidentificatie, wustaak.taakid as elementid, wustaak.actieid, rlzaak.zaakid, rlzaak.dossierid, wusnotificatie.datumwijziging, specificatie  \r\n" +
    "  from wustaak   \r\n" +
    "  inner join wusobject on wustaak.identificatie = wusobject.identificatie  \r\n" +
    "  outer apply(select max(volgnummer) as maxnr from wusnotificatie wn where wn.object = wusobject.objectid) wnmax  \r\n" +
    "  inner join wusnotificatie on wusobject.objectid = wusnotificatie.object  aND wusnotificatie.volgnummer = wnmax.maxnr and gebeurtenis in (5, 6, 7, 3) \r\n" +
    "  inner join a4combo on a4combo.cid = wusnotificatie.gebeurtenis and a4combo.comboid = ''wusgebeurtenis''  \r\n" +
    "  inner join rlzaak on rlzaak.zaakidentificatie = wustaak.zaak  \r\n" +
    "  inner join geverslag v on wusnotificatie.verslagid = v.verslagid  \r\n" +
    "  inner join ilsysteemcertificaat sc on v.l1 = sc.systeemcertificaatid  \r\n" +
    "  inner join iladministratie ad on sc.administratieid = ad.administratieid  \r\n" +
    "union all \r\n" +
    "select a4combo.inhoud as onderwerp, ad.stijl, gebeurtenis, 3930 as inberichtid, wusbehoortbij.identificatie as zaakidentificatie, wusformulier.formulierid as elementId, wusformulier.actieid, rlzaak.zaakid, rlzaak.dossierid, wusnotificatie.datumwijziging, specificatie \r\n" +
    " from wusformulier  \r\n" +
    " inner join wusbehoortbij on wusformulier.formulierid = wusbehoortbij.formulierid  \r\n" +
    " inner join wusobject on wusformulier.identificatie = wusobject.identificatie  \r\n" +
    " outer apply(select max(volgnummer) as maxnr from wusnotificatie wn where wn.object = wusobject.objectid) wnmax  \r\n" +
    " inner join wusnotificatie on wusnotificatie.volgnummer = wnmax.maxnr and wusobject.objectid = wusnotificatie.object  and gebeurtenis in (5, 6, 7, 3) \r\n" +
    " inner join a4combo on a4combo.cid = wusnotificatie.gebeurtenis and a4combo.comboid = ''wusgebeurtenis''  \r\n" +
    " INNER join rlzaak on rlzaak.zaakidentificatie = wusbehoortbij.identificatie  \r\n" +
    " inner join geverslag v on wusnotificatie.verslagid = v.verslagid  \r\n" +
    " inner join ilsysteemcertificaat sc on v.l1 = sc.systeemcertificaatid  \r\n" +
    " inner join iladministratie ad on sc.administratieid = ad.administratieid  \r\n" +
    "union all \r\n" +
    "select a4combo.inhoud as onderwerp, ad.stijl, gebeurtenis, 3940 as inberichtid, wusbehoortbij.identificatie as zaakidentificatie, wusbeslissing.beslissingid as elementid, wusbeslissing.actieid, rlzaak.zaakid, rlzaak.dossierid, wusnotificatie.datumwijziging, specificatie  \r\n" +
    " from wusbeslissing  \r\n" +
    " inner join wusbehoortbij on wusbeslissing.beslissingid = wusbehoortbij.beslissingid  \r\n" +
    " inner join wusobject on wusbeslissing.identificatie = wusobject.identificatie  \r\n" +
    " outer apply(select max(volgnummer) as maxnr from wusnotificatie wn where wn.object = wusobject.objectid) wnmax  \r\n" +
    " inner join wusnotificatie on wusobject.objectid = wusnotificatie.object  and wusnotificatie.volgnummer = wnmax.maxnr and gebeurtenis in (5, 6, 7, 3) \r\n" +
    " inner join a4combo on a4combo.cid = wusnotificatie.gebeurtenis and a4combo.comboid = ''wusgebeurtenis''  \r\n" +
    " INNER join rlzaak on rlzaak.zaakidentificatie = wusbehoortbij.identificatie  \r\n" +
    " inner join geverslag v on wusnotificatie.verslagid = v.verslagid  \r\n" +
    " inner join ilsysteemcertificaat sc on v.l1 = sc.systeemcertificaatid  \r\n" +
    " inner join iladministratie ad on sc.administratieid = ad.administratieid', Null, '20260227') ", "", true);
                }
                else
                {
                    sqlBase.ExecuteQuery("INSERT INTO a8view(viewid, naam, volgnummer, moduleid, dontdrop, toelichting, sqlserver, metparameters, wijziging) VALUES  \r\n" +
    $"    ({viewId}, 'wusendobjects', 1, 18, 0, 'zoek alle wus objecten (taak, formulier, beslissing) die beeindigd zijn, of waarvoor de autohorisatie is ingetrokken', 'create or alter view wusendobjects as \r\n" +
    " select a4combo.inhoud as onderwerp, ad.stijl, gebeurtenis, 3920 as inberichtid, zaak as zaakidentificatie, wustaak.taakid as elementid, wustaak.actieid, rlzaak.zaakid, rlzaak.dossierid, wusnotificatie.datumwijziging, specificatie  \r\n" +
    "  from wustaak   \r\n" +
    "  inner join wusobject on wustaak.identificatie = wusobject.identificatie  \r\n" +
    "  outer apply(select max(volgnummer) as maxnr from wusnotificatie wn where wn.object = wusobject.objectid) wnmax  \r\n" +
    "  inner join wusnotificatie on wusobject.objectid = wusnotificatie.object  aND wusnotificatie.volgnummer = wnmax.maxnr and gebeurtenis in (5, 6, 7, 3) \r\n" +
    "  inner join a4combo on a4combo.cid = wusnotificatie.gebeurtenis and a4combo.comboid = ''wusgebeurtenis''  \r\n" +
    "  inner join rlzaak on rlzaak.zaakidentificatie = wustaak.zaak  \r\n" +
    "  inner join geverslag v on wusnotificatie.verslagid = v.verslagid  \r\n" +
    "  inner join ilsysteemcertificaat sc on v.l1 = sc.systeemcertificaatid  \r\n" +
    "  inner join iladministratie ad on sc.administratieid = ad.administratieid  \r\n" +
    "union all \r\n" +
    "select a4combo.inhoud as onderwerp, ad.stijl, gebeurtenis, 3930 as inberichtid, wusbehoortbij.identificatie as zaakidentificatie, wusformulier.formulierid as elementId, wusformulier.actieid, rlzaak.zaakid, rlzaak.dossierid, wusnotificatie.datumwijziging, specificatie \r\n" +
    " from wusformulier  \r\n" +
    " inner join wusbehoortbij on wusformulier.formulierid = wusbehoortbij.formulierid  \r\n" +
    " inner join wusobject on wusformulier.identificatie = wusobject.identificatie  \r\n" +
    " outer apply(select max(volgnummer) as maxnr from wusnotificatie wn where wn.object = wusobject.objectid) wnmax  \r\n" +
    " inner join wusnotificatie on wusnotificatie.volgnummer = wnmax.maxnr and wusobject.objectid = wusnotificatie.object  and gebeurtenis in (5, 6, 7, 3) \r\n" +
    " inner join a4combo on a4combo.cid = wusnotificatie.gebeurtenis and a4combo.comboid = ''wusgebeurtenis''  \r\n" +
    " INNER join rlzaak on rlzaak.zaakidentificatie = wusbehoortbij.identificatie  \r\n" +
    " inner join geverslag v on wusnotificatie.verslagid = v.verslagid  \r\n" +
    " inner join ilsysteemcertificaat sc on v.l1 = sc.systeemcertificaatid  \r\n" +
    " inner join iladministratie ad on sc.administratieid = ad.administratieid  \r\n" +
    "union all \r\n" +
    "select a4combo.inhoud as onderwerp, ad.stijl, gebeurtenis, 3940 as inberichtid, wusbehoortbij.identificatie as zaakidentificatie, wusbeslissing.beslissingid as elementid, wusbeslissing.actieid, rlzaak.zaakid, rlzaak.dossierid, wusnotificatie.datumwijziging, specificatie  \r\n" +
    " from wusbeslissing  \r\n" +
    " inner join wusbehoortbij on wusbeslissing.beslissingid = wusbehoortbij.beslissingid  \r\n" +
    " inner join wusobject on wusbeslissing.identificatie = wusobject.identificatie  \r\n" +
    " outer apply(select max(volgnummer) as maxnr from wusnotificatie wn where wn.object = wusobject.objectid) wnmax  \r\n" +
    " inner join wusnotificatie on wusobject.objectid = wusnotificatie.object  and wusnotificatie.volgnummer = wnmax.maxnr and gebeurtenis in (5, 6, 7, 3) \r\n" +
    " inner join a4combo on a4combo.cid = wusnotificatie.gebeurtenis and a4combo.comboid = ''wusgebeurtenis''  \r\n" +
    " INNER join rlzaak on rlzaak.zaakidentificatie = wusbehoortbij.identificatie  \r\n" +
    " inner join geverslag v on wusnotificatie.verslagid = v.verslagid  \r\n" +
    " inner join ilsysteemcertificaat sc on v.l1 = sc.systeemcertificaatid  \r\n" +
    " inner join iladministratie ad on sc.administratieid = ad.administratieid', Null, '20260227') ", "", true);
                }

                // The view text is read back by viewid and executed in the same way as the
                // procedures, which creates the view itself.
                string sqlText = sqlBase.RetrieveScalar<string>($"select sqlserver from a8view where viewid = {viewId}");
                _ = sqlBase.ExecuteQuery(sqlText);

                //kolom statusid toevoegen aan het wusbeslissing object
                if (sqlBase.RetrieveScalar<int>("select count(*) from a8veld where tabelid = 1277 and veld = 'statusid'") == 0)
                {
                    // The a8veld metadata row comes first and the ALTER TABLE last, and both run
                    // only when no a8veld row names statusid for table 1277.
                    int veldId = sqlBase.GetPrimaryKey("a8veld");
                    // The two inserts fill different a8veld column sets per version, but register
                    // the same field: statusid at position 24 with rubriekid 300.
                    if (sqlBase.DBVersion.StartsWith("23"))
                    {
                        _ = sqlBase.ExecuteQuery("INSERT INTO a8veld(veldid, tabelid, volgnummer, veld, blok, veldnaam, rubriekid, lengte, proef, masker, layer, standaardwaarde, bron, bronsourcesqlserver, toelichting, componentid) VALUES " +
    $" ({veldId}, 1277, 24, 'statusid', Null, 'statusid', 300, Null, Null, Null, '', Null, Null, Null, 'reflecteerd de wusobject status van het object', Null)");
                    }
                    else
                    {
                        _ = sqlBase.ExecuteQuery("INSERT INTO a8veld(veldid, tabelid, volgnummer, veld, pendingid, blok, veldnaam, rubriekid, lengte, proef, masker, layer, standaardwaarde,  toelichting) VALUES " +
    $" ({veldId}, 1277, 24, 'statusid',0, Null, 'statusid', 300, Null, Null, Null, '', Null,  'reflecteerd de wusobject status van het object')");
                    }
                    // Adds the physical nullable INT column; existing wusbeslissing rows get NULL.
                    _ = sqlBase.ExecuteQuery("ALTER TABLE wusbeslissing ADD statusid INT;");
                }
            }
        }

    }
}
