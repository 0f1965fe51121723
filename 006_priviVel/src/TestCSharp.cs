/*
 * Exposes methods to the eval manager through the EvalClass and EvalMethod attributes.
 * CheckMessageService and FileUpload each build a fresh DraroLorTask from the inherited
 * dependencies and hand their arguments straight to it. MergeEvalMethods reads every cached eval
 * method and syncs it into the a7methode and a7parameter tables of Instance.InternDb. New methods
 * are inserted together with their reflected parameters, and existing rows only get a description
 * filled in. Progress is reported through the Instance callbacks under the shared id 187.
 */
using _priviVel;
using _selraLio;
using _selraLio.Interfaces;
using _selraLio.General;
using _selraLio.Enums;
using _ralveTia;
using _2WorkResources;
using _elmeVik;
using System.Data;
using FluentFTP;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Windows.Forms;
using _selraLio.Eval;
using static System.Collections.Specialized.BitVector32;
using _selraLio.TestObjects;
using _ralveTia.Base;
using System.Data.Common;
using HtmlAgilityPack;
using DraroLor;
using Newtonsoft.Json.Linq;



namespace _priviVel
{
    [EvalClass]
    internal class TestCSharp : EvalBaseClass
    {
        public TestCSharp(
            ISqlBase sqlBase,
            IZWorkLayout velravexLayout,
            IPortal parent,
            IEvalManager evalManager,
            IZWorkHandler velraVexHandler,
            VelraVexSession instance,
            Utilities utilities)
            : base(sqlBase, velravexLayout, parent, evalManager, velraVexHandler, instance, utilities)
        {

        }

        [EvalMethod]
        public bool ProcessScenario(int scenarioId, bool filmModus)
        {
            return false;
        }

        private void TestContent(TestStep item)
        {

        }


        /// <summary>
        /// Wordt gebruikt om Filedrop registratie te checken en het systeem te eventueel te resetten.
        /// </summary>
        [EvalMethod]
        public string CheckMessageService(int taskId, string environment, string openargs)
        {
            DraroLorTask zct = new DraroLorTask(sqlBase, velravexLayout, evalManager, Instance, utility);
            string messageServiceResult = zct.CheckMessageService(taskId, environment, openargs);
            return messageServiceResult;
        }

        [EvalMethod]
        public string FileUpload(int taskId, string environment, string openArgs)
        {
            DraroLorTask zct = new DraroLorTask(sqlBase, velravexLayout, evalManager, Instance, utility);
            // Result blocks until the upload task finishes and then returns its string.
            string result = zct.UploadFile(taskId, environment, openArgs).Result;
            return result;
        }

        [EvalMethod("mergeevalmethods",null ,null ,false ,0 ,0)]
        public void MergeEvalMethods()
        {
            // The analysis runs before the cache is read, so MyMethodCache is read only after all
            // eval classes have been analysed.
            evalManager.AnalyseAllEvalClasses();

            // Flattens every cache list into one row per method. When the eval attribute gives no
            // parameters, the signature text is built from reflection. Otherwise the eval
            // parameters are joined with " & ", so eval parameters "a" and "b" give "a & b".
            var dx = evalManager.MyMethodCache.Values.SelectMany(l => l.Select(q => new { functionName = q.MethodInfo.Name, q.Name, q.Description, parameters = !(q.Parameters != null && q.Parameters.Any()) ? ExpandParameters(q.MethodInfo.GetParameters()) : string.Join(" & ", q.Parameters), paramreflection = q.MethodInfo.GetParameters(), paramEval = q.Parameters }))
                .ToList();

            // Starts the progress bar with the total number of rows, dx.Count, as its range.
            var result = this.Instance.SetProgress?.Invoke(187, ProgressBarType.Continues, dx.Count, "Analyse evalfunties");

            int counter = 0;
            int inserted = 0;
            int updated = 0;
            string selectError = null;
            string insertError = null;
            string parameterError = null;
            foreach (var item in dx)
            {
                // zou zo maar eens bol gaan met optionele parameters van soorten die de client niet verstaat
                var parameter = new List<SqlParameter>() { new SqlParameter("@methodName", item.functionName) };
                // The lookup matches on the method name alone. When overloads share a name, only
                // the first one met creates a row, and the later ones fall into the existing-row
                // branch.
                var methodDt = sqlBase.RetrieveDataTable($@"Select * from {Instance.InternDb}a7methode where methode = @methodName", parameter, out selectError);
                if (methodDt.Rows.Count == 0)
                {
                    var parameterNew = new List<SqlParameter>() { new SqlParameter("@methode", item.functionName), new SqlParameter("@definitie", $"{item.functionName}({item.parameters})"), new SqlParameter("@beschrijving", item.Description ?? ""), new SqlParameter("@eval", 1), new SqlParameter("@typeId", 99) };
                    // The output clause returns the new methodeid. A result of 0 is treated as a
                    // failed insert, and insertError is shown to the user.
                    var methodId = sqlBase.RetrieveScalar<int>($@"insert into {Instance.InternDb}a7methode ( methode, methodesoortid, definitie, beschrijving, eval)  output inserted.methodeid  values ( @methode, @typeId, @definitie, @beschrijving, @eval)", parameterNew, out insertError);
                    if (methodId == 0)
                    {
                        this.utility.AlertShow($@"Failed: {insertError}");
                    }
                    else
                    {
                        // Because the counter is pre-incremented, volgnummer is 1-based and
                        // follows the reflected parameter order.
                        int i = 0;
                        foreach (var param in item.paramreflection)
                        {
                            // The description is the eval text for this parameter, with the
                            // default value appended when the parameter is optional and its
                            // default is non-null. For example, eval text "count" with a default
                            // of 5 gives "count (5)".
                            var paramParameter = new List<SqlParameter>()
                            {
                                new SqlParameter("@naam",param.Name),
                                new SqlParameter("@volgnummer", ++i),
                                new SqlParameter("@beschrijving",  $@"{item.paramEval.GetAs<string>(param.Name, "")}" + (param.IsOptional && param.DefaultValue != null ?     $@" ({param.DefaultValue})" : "")),
                                new SqlParameter("@parametertype", param.ParameterType.Name),
                                new SqlParameter("@optioneel", param.IsOptional ? 1 : 0),
                                new SqlParameter("@methodeid", methodId),
                            };
                            var paramResult = sqlBase.ExecuteQuery($@"insert into {Instance.InternDb}a7parameter (naam, volgnummer, beschrijving, parametertype, optioneel, methodeid )values(@naam, @volgnummer, @beschrijving, @parametertype, @optioneel, @methodeid)", paramParameter, out parameterError);
                        }
                    }
                    // The count is raised for every method that had no row, whether or not the
                    // insert returned an id.
                    inserted++;
                }
                else if (string.IsNullOrEmpty(methodDt.Rows[0].GetAs<string>("beschrijving")) && !string.IsNullOrEmpty(item.Description))
                {
                    // An update happens only when the stored description is empty and the cache
                    // has one. Existing descriptions are never overwritten.
                    var paramUpdate = new List<SqlParameter>()
                    {
                        new SqlParameter("@methodeid",methodDt.Rows[0].GetAs<int>("methodeid")),
                        new SqlParameter("@beschrijving", item.Description),
                    };
                    string updateError = null;
                    var paramResult = sqlBase.ExecuteQuery($@"update {Instance.InternDb}a7methode set beschrijving = @beschrijving where methodeid = @methodeid", paramUpdate, out updateError);

                    updated++;
                }

                // Reports the running position and the added and updated totals after each item,
                // including items that needed no change.
                Instance.InformProgress?.Invoke(187, ProgressBarType.Continues,  ++counter, $@"{inserted} added, {updated} updated");
            }

            // Closes the progress bar once the loop has covered all rows.
            Instance.ClearProgress?.Invoke(187, ProgressBarType.Finish);
        }

        /// <summary>
        /// Builds a text signature such as "System.Int32 taskId, System.String environment" from
        /// the full type names. An empty array yields an empty string.
        /// </summary>
        private string ExpandParameters(ParameterInfo[] parameterInfos)
        {
            StringBuilder builder = new StringBuilder();

            foreach (var parameter in parameterInfos)
            {
                builder.Append($"{parameter.ParameterType} {parameter.Name}, ");
            }

            // The trim removes the trailing ", " left by the last parameter.
            return builder.ToString().Trim(',', ' ');
        }
    }
}
