/*
 * Registers reflected methods and panels and invokes them by name from text commands.
 * AnalyseAllEvalClasses (or AnalyseClass for one object) fills the method, property and panel
 * caches. Execute and Eval then parse a command such as name(a, b) with AnalyseCommand and find
 * the first cached method of that name. AppendOptionalParameters coerces the text arguments to
 * that method's declared types, and Execute invokes it, building and caching an instance for
 * non-static methods. SetProperty and GetProperty read the same property cache, RunScript hands
 * scripts to the Z.Expressions evaluator, and SQL commands given to Eval go to ISqlBase instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using _elmeVik;
using _selraLio;
using _selraLio.Eval;
using _selraLio.Enums;
using _selraLio.ExtensionMethods;
using _selraLio.General;
using _selraLio.Interfaces;
using _2WorkResources;
using _ralveTia;
using Z.Expressions;
using DataTable = System.Data.DataTable;
using System.Windows.Forms;

namespace _priviVel
{
    public class EvalManager : IEvalManager
    {
        #region Fields

        public string METHODENAME { get; } = "FunctionName";
        public string PARAMETER { get; } = "Parameter";
        /// <summary>
        /// Keyed by the analysed type's or object's ToString() text; each value lists that class's
        /// methods with their lowercased call names. Execute and MethodExists search the values,
        /// not the keys, so a name present under two keys resolves to whichever entry the
        /// enumeration yields first.
        /// </summary>
        public Dictionary<string, List<EvalMethodInfo>> MyMethodCache { get; } = new Dictionary<string, List<EvalMethodInfo>>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Maps an EvalPanelAttribute panel name to the type GetPanel instantiates; the first type
        /// registered under a name keeps it.
        /// </summary>
        public Dictionary<string, Type> MyPanelCache { get; } = new Dictionary<string, Type>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Property lists per ToString() key. AnalyseClass stores every runtime property,
        /// AnalyzeLibrary only those carrying EvalMethodAttribute, and whichever runs first for a
        /// key decides the list.
        /// </summary>
        private readonly Dictionary<string, List<PropertyInfo>> myPropertyCache = new Dictionary<string, List<PropertyInfo>>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// MemoryCache.Default is shared by the whole process, so instances cached by one
        /// EvalManager are found by any other that builds the same key.
        /// </summary>
        private readonly MemoryCache ObjectCache = MemoryCache.Default;

        private readonly ISqlBase sqlBase;
        private readonly IZWorkHandler velraVexHandler;
        private readonly VelraVexSession Instance;
        private readonly Utilities Utility;
        #endregion

        #region Properties
        public IPortal Parent { get; set; }
        /// <summary>
        /// Passed to each eval class constructor in Execute, so it must be set before the first
        /// non-static call into a class; an instance already cached keeps the value it was built
        /// with.
        /// </summary>
        public IZWorkLayout VelravexLayout { get; set; }
        public string Owner { get; set; }
        #endregion

        #region Constructors

        public EvalManager(ISqlBase sqlBase, IZWorkHandler velraVexHandler, VelraVexSession instance, Utilities utility)
        {
            this.sqlBase = sqlBase;
            this.velraVexHandler = velraVexHandler;
            Instance = instance;
            Utility = utility;
        }
        #endregion

        #region Analyze

        /// <summary>
        /// Caches the object's properties and, unless propertiesOnly, all of its runtime methods
        /// with no attribute filter, under analyse.ToString(). A key already present is left
        /// untouched, so a second object with the same ToString() text adds nothing.
        /// </summary>
        public void AnalyseClass(object analyse, bool propertiesOnly = false)
        {
            if (!myPropertyCache.ContainsKey(analyse.ToString()))
                myPropertyCache.Add(analyse.ToString(), analyse.GetType().GetRuntimeProperties().ToList());
            if (!propertiesOnly)
            {
                if (!MyMethodCache.ContainsKey(analyse.ToString()))
                    MyMethodCache.Add(analyse.ToString(), analyse.GetType().GetRuntimeMethods().Select(a => GenerateEvalMethodInfo(a, analyse.GetType().GetTypeInfo())).ToList());
            }
        }

        /// <summary>
        /// Builds the lookup entry for one method: the call name is the lowercased
        /// EvalMethodAttribute.MethodName when set, else the lowercased method name, which lets
        /// Execute compare lowercased names. If reading attributes throws, the error is logged and
        /// the entry is returned with its name unset.
        /// </summary>
        private EvalMethodInfo GenerateEvalMethodInfo(MethodInfo a, TypeInfo analyse)
        {
            var methodInfo = new EvalMethodInfo() {ClassTypeInfo = analyse, MethodInfo = a};
            try
            {
                // The name check keeps only attributes of exactly EvalMethodAttribute, not of
                // types derived from it.
                var attribute = a.GetCustomAttributes().OfType<EvalMethodAttribute>().FirstOrDefault(t => t.GetType().Name == "EvalMethodAttribute");
                if (attribute != null && attribute.MethodName != null)
                {
                    methodInfo.Name = attribute.MethodName.ToLower();
                    methodInfo.Description = attribute.Description;
                    methodInfo.Parameters = attribute.Parameters;
                    methodInfo.BackGround = attribute.BackGround;
                }
                else
                {
                    methodInfo.Name = a.Name.ToLower();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Analyzing {methodInfo.Name}");
                Resources.PlaySound("error");
            }

            return methodInfo;
        }

        /// <summary>
        /// Splits a command like Sum(1, "a") into a functionName entry followed by one parameter
        /// entry per argument, each value passed through RemoveQuote. Null or empty input yields an
        /// empty list, and so does text with no name followed by an opening parenthesis, because
        /// the pattern then finds no match.
        /// </summary>
        public static List<KeyValuePair<MethodElements, string>> AnalyseCommand(string commandLine)
        {
            if (string.IsNullOrEmpty(commandLine))
                return new List<KeyValuePair<MethodElements, string>>();

            // The functionName group takes everything before the first parenthesis; the repeated
            // group records one parameter capture per argument: a double-quoted run, a
            // single-quoted run or text up to a comma, each ended by a comma or closing
            // parenthesis.
            var re = new Regex(string.Format(@"^\s*(?'{0}'\b[^()]+)\s*[(]((\s*(?'{1}'"".*?""|[^,]+|'.*?')\s*[),])*)", MethodElements.functionName, MethodElements.parameter));
            var matches = re.Matches(commandLine);
            // Only the two named groups are kept, their captures turned into pairs in capture
            // order; the function name comes first because its group precedes the parameter group
            // in the pattern.
            var keyValuePairs = matches.Cast<Match>().SelectMany(x => x.Groups.Cast<Group>().Where(gr => gr.Name == MethodElements.functionName.ToString() || gr.Name == MethodElements.parameter.ToString()).SelectMany(v => v.Captures.Cast<Capture>().Select(t => new KeyValuePair<MethodElements, string>((MethodElements) Enum.Parse(typeof(MethodElements), v.Name), t.Value.RemoveQuote())))).ToList();
            var parameters = new List<KeyValuePair<MethodElements, string>>();
            var setPara = MethodElements.parameter;
            var vargin = "";
            var getVargin = false;
            // Rejoins arguments that a comma split inside quotes. A value that opens a quote
            // without closing it starts a run, and the following values are appended with ", "
            // until one closes the quote without opening it. For captures "a and b" the result is
            // one parameter "a, b". A run still open when the captures end is not added.
            foreach (var p in keyValuePairs)
            {
                if (getVargin)
                {
                    vargin = vargin + ", " + p.Value;
                    if (!p.Value.StartsWith("\"") && p.Value.EndsWith("\"") || !p.Value.StartsWith("'") && p.Value.EndsWith("'"))
                    {
                        parameters.Add(new KeyValuePair<MethodElements, string>(setPara, vargin.RemoveQuote()));
                        getVargin = false;
                    }
                }
                else
                {
                    if (p.Value.StartsWith("\"") && !p.Value.EndsWith("\"") || p.Value.StartsWith("'") && !p.Value.EndsWith("'"))
                    {
                        getVargin = true;
                        setPara = p.Key;
                        vargin = p.Value;
                    }
                    else
                    {
                        parameters.Add(p);
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Entry point for a full command string: parses it, and when a function name is found
        /// passes the name and text arguments to the overload below; otherwise it shows an alert
        /// and returns null.
        /// </summary>
        public object Execute(int hWnd, string methodNameAndParameters)
        {
            var parameters = AnalyseCommand(methodNameAndParameters);
            var methodName = parameters.FirstOrDefault(t => t.Key == MethodElements.functionName).Value;
            var parms = parameters.Where(t => t.Key == MethodElements.parameter).Select(p => p.Value).ToArray();
            if (!string.IsNullOrWhiteSpace(methodName))
            {
                return Execute(hWnd, methodName, parms);
            }

            Utility.AlertShow($"Geen Methodenaam gevonden in {methodNameAndParameters}", "", "", "error", error: true);
            return null;
        }

        /// <summary>
        /// Creates a new panel through the registered type's parameterless constructor on every
        /// call; nothing is cached per layout. An unknown name alerts and returns null.
        /// </summary>
        public UserPanelBase GetPanel(string layoutName)
        {
            if (MyPanelCache.ContainsKey(layoutName))
            {
                var paneltype = MyPanelCache[layoutName];
                return (UserPanelBase)Activator.CreateInstance(paneltype);
            }
            Utility.AlertShow($"paneel {layoutName} bestaat niet", "", "", "warning", error: true);
            return null;
        }

        /// <summary>
        /// Invokes the first cached method whose call name matches methodName, ignoring case.
        /// Failures during construction or invocation of instance methods come back as strings
        /// starting with "error" rather than as exceptions.
        /// </summary>
        public object Execute(int hwnd, string methodName, object[] parameters, InformProgressDelegate informProgress = null)
        {
            if (methodName.IsBlank())
                return "error: Geen functienaam opgegeven.";

            var pars = parameters.ToList();
            // The progress callback goes last, so it only binds when its position lines up with a
            // parameter of exactly its delegate type.
            if (informProgress != null)
                pars.Add(informProgress);

            foreach (var p in pars)
            {
                Logger.Trace($"parameter:{p}");
            }

            var classMethodInfo = MyMethodCache.FirstOrDefault(m => m.Value.Any(v => v.Name.ToLower() == methodName?.ToLower()));
            if (classMethodInfo.Value != null)
            {
                var methodInfo = classMethodInfo.Value.First(m => m.Name.ToLower() == methodName.ToLower());
                // A static method needs no instance, so the class is not constructed for it.
                if (methodInfo.MethodInfo.IsStatic)
                {

                    return methodInfo.MethodInfo.Invoke(null, AppendOptionalParameters(methodInfo.MethodInfo, pars));
                }
                object myClass = null;
                // Instances are cached per destination, environment and class key with a 30 minute
                // sliding expiry, so state kept in an eval class survives between calls within
                // that window. The key does not include hwnd, so a cached instance keeps the
                // parent it was built with.
                if (ObjectCache.Contains($"{Instance.Destination}-{Instance.Environment}-{classMethodInfo.Key}"))
                {
                    myClass = ObjectCache.Get($"{Instance.Destination}-{Instance.Environment}-{classMethodInfo.Key}");
                }
                else
                {
                    try
                    {
                        // Eval classes must expose a constructor taking these seven arguments in
                        // this order.
                        myClass = Activator.CreateInstance(methodInfo.ClassTypeInfo, sqlBase, VelravexLayout, Instance.Parents[hwnd], this, velraVexHandler, Instance, Utility);
                        ObjectCache.Add($"{Instance.Destination}-{Instance.Environment}-{classMethodInfo.Key}", myClass, new CacheItemPolicy { SlidingExpiration = new TimeSpan(0, 30, 0) });
                    }
                    catch (Exception e)
                    {
                        // If construction fails, myClass stays null and the invoke below runs
                        // against null, so an instance method then fails there and the error
                        // string is returned.
                        Logger.Error(e, $"Error bij uitvoer EvalMethode {methodName} met parameters {Json.ToJson(parameters, true)}");
                        Utility.AlertShow($"evalclass {methodInfo.ClassTypeInfo.Name} heeft niet de juiste constructor bij aanroep van {methodName}", error: true);
                    }
                }
                try
                {
                    // Exceptions thrown inside the method arrive wrapped by Invoke and are caught
                    // below, so the caller gets an error string instead.
                    return methodInfo.MethodInfo.Invoke(myClass, AppendOptionalParameters(methodInfo.MethodInfo, pars));
                }
                catch (Exception e)
                {
                    // Serialising the arguments can itself throw, so logging falls back to a
                    // message without them.
                    try
                    {
                        Logger.Error(e, $"Error bij uitvoer EvalMethode {methodName} met parameters {Json.ToJson(parameters, true)}");
                    }
                    catch (Exception)
                    {
                        Logger.Error(e, $"Error bij uitvoer EvalMethode {methodName}");
                    }
                    return $"error bij uitvoer EvalMethode {methodName}, Zie logging voor meer informatie";
                }
            }
            Logger.Warn("[EvalManager.Execute] => Method \"" + methodName + "\" not found!");
            Resources.PlaySound("error");
            return $"error: EvalMethod \"{methodName}\" not found!";
        }

        /// <summary>
        /// Maps the supplied values onto the method's declared parameters in order, consuming a
        /// value only when it is placed. A value of exactly the declared type passes as is; int,
        /// long, DateTime, string and bool parameters get converted values; a parameter that cannot
        /// be filled gets Type.Missing, which Invoke replaces with an optional parameter's default
        /// value. Values left over after the last declared parameter are ignored.
        /// </summary>
        private object[] AppendOptionalParameters(MethodInfo methodInfo, List<object> parameters)
        {
            var outParameters = new List<object>();
            var methodParameters = methodInfo.GetParameters();
            var pIndex = 0;
            foreach (var p in methodParameters)
            {
                // Matches on the full type name, so a derived type or interface implementation
                // does not count and falls through to the conversions below.
                if (parameters.Count >= pIndex + 1 && p.ParameterType.FullName == parameters[pIndex].GetType().FullName)
                    {
                        outParameters.Add(parameters[pIndex++]);
                        continue;
                    }
    
                // For Foo(int a, string b) with values "x" and "y": "x" does not parse as an int
                // and, if its value dictionary has no key a, does not name one either, so a gets
                // Type.Missing and pIndex stays 0; b then takes "x", and "y" is ignored.
                if (p.ParameterType.FullName == "System.Int32" && parameters.Count >= pIndex + 1)
                {
                    if (parameters[pIndex] is int || int.TryParse((string)parameters[pIndex], out _))
                    {
                        outParameters.Add(Convert.ToInt32(parameters[pIndex++]));
                        continue;
                    }

                    // A string can also supply the value by parameter name through
                    // ToValueDictionary. The value is read but pIndex is not advanced, so the same
                    // string is offered to the next parameter too.
                    var pTest = parameters[pIndex] as string;
                    if (pTest != null && pTest.ToValueDictionary().ContainsKey(p.Name))
                    {
                        outParameters.Add(Convert.ToInt32(pTest.ToValueDictionary().GetAs<string>(p.Name)));
                        continue;
                    }

                    // Neither form fits: the parameter is left to its default and the value stays
                    // for the next parameter.
                    outParameters.Add(Type.Missing);
                    continue;
                }

                if (p.ParameterType.FullName == "System.Int64" && parameters.Count >= pIndex + 1)
                {
                    if (parameters[pIndex] is long || long.TryParse((string)parameters[pIndex], out _))
                    {
                        outParameters.Add(Convert.ToInt64(parameters[pIndex++]));
                        continue;
                    }

                    var pTest = parameters[pIndex] as string;
                    if (pTest != null && pTest.ToValueDictionary().ContainsKey(p.Name))
                    {
                        outParameters.Add(Convert.ToInt64(pTest.ToValueDictionary().GetAs<string>(p.Name)));
                        continue;
                    }

                    outParameters.Add(Type.Missing);
                    continue;
                }

                if (p.ParameterType.FullName == "System.DateTime" && parameters.Count >= pIndex + 1)
                {
                    // DateTime, string and bool parameters consume the next value whenever one
                    // remains, converting it with DetermineDateTime, ToString and
                    // Convert.ToBoolean.
                    var date = parameters[pIndex++].DetermineDateTime();
                    outParameters.Add(date);
                    continue;
                }

                if (p.ParameterType.FullName == "System.String" && parameters.Count >= pIndex + 1)
                {
                    outParameters.Add(parameters[pIndex++].ToString());
                    continue;
                }

                if (p.ParameterType.FullName == "System.Boolean" && parameters.Count >= pIndex + 1)
                {
                    outParameters.Add(Convert.ToBoolean(parameters[pIndex++]));
                    continue;
                }

                // Out of values: an optional parameter is skipped here and later receives
                // Type.Missing from the padding loop. Positions stay right because every later
                // parameter also lands here. For Foo(string name, int count = 5) with only "abc",
                // name gets "abc" and Invoke uses 5 for count. A required parameter stops the
                // mapping with an alert and the shorter array.
                if (parameters.Count < pIndex + 1)
                {
                    if (p.CustomAttributes.Any(c => c.AttributeType.Name == "OptionalAttribute"))
                    {
                        continue;
                    }

                    Utility.AlertShow("Illegal parameter count", error: true);
                    return outParameters.ToArray();
                }

                // A value remains but no rule handles this parameter type, so the parameter is
                // left to its default and the value stays for the next parameter.
                outParameters.Add(Type.Missing);
                continue;

            }
            // Pads to the declared count so Invoke receives one entry per parameter.
            while (outParameters.Count() < methodParameters.Count())
            {
                outParameters.Add(Type.Missing);
            }
            return outParameters.ToArray();
        }

        /// <summary>
        /// Sets a property found by case-insensitive name, analysing the object's properties on
        /// first use. The key is obj.ToString(), which for a class not overriding ToString is its
        /// full type name, the same key AnalyzeLibrary uses, in which case only properties carrying
        /// EvalMethodAttribute are found. An unknown name changes nothing.
        /// </summary>
        public void SetProperty(object obj, string propertyName, object value)
        {
            if (!myPropertyCache.ContainsKey(obj.ToString()))
            {
                AnalyseClass(obj, true);
            }
            var propertyInfo = myPropertyCache[obj.ToString()].FirstOrDefault(p => p.Name.ToLower() == propertyName.ToLower());
            if (propertyInfo != null)
            {
                // Boolean properties accept non-bool values through Convert.ToBoolean, so the
                // string "true" works; other property types need a value SetValue accepts as is.
                if (propertyInfo.PropertyType.Name == "Boolean")
                {
                    if (value is bool)
                    {
                        propertyInfo.SetValue(obj, value);
                    }
                    else
                    {
                        propertyInfo.SetValue(obj, Convert.ToBoolean(value));
                    }
                }
                else
                {
                    propertyInfo.SetValue(obj, value);
                }
            }
        }

        /// <summary>
        /// Reads a property by case-insensitive name, using the same cache and key as SetProperty.
        /// </summary>
        public object GetProperty(object obj, string propertyName)
        {
            if (!myPropertyCache.ContainsKey(obj.ToString()))
            {
                AnalyseClass(obj, true);
            }
            var propertyInfo = myPropertyCache[obj.ToString()].FirstOrDefault(p => p.Name.ToLower() == propertyName.ToLower());
            return propertyInfo.GetValue(obj);
        }

        /// <summary>
        /// Evaluates a script with the Z.Expressions evaluator. An empty script counts as success
        /// and returns true; an evaluation error returns its message string instead of throwing, so
        /// callers must check the type of the result.
        /// </summary>
        public object RunScript(string script, params object[] parameter)
        {
            if (string.IsNullOrEmpty(script))
                return true;

            try
            {
                if (parameter != null && parameter.Length > 0)
                {
                    // Each non-null argument is exposed to the script under its lowercased simple
                    // type name, so a System.Data.DataTable is reachable as datatable. Two
                    // arguments of the same type share a name and the later one wins.
                    var myParameters = new System.Dynamic.ExpandoObject();
                    var values = myParameters as IDictionary<string, object>;
                    foreach (var p in parameter)
                    {
                        if (p != null)
                        {
                            values[p.GetType().FullName.Split('.').Last().ToLower()] = p;
                        }
                    }
                    return Z.Expressions.Eval.Execute(script, myParameters);
                }
                else
                {
                    return Z.Expressions.Eval.Execute(script);
                }
            }
            catch (Exception e)
            {
                Logger.Warn($"script {script} meld een fout: {e.Message}");
                return e.Message;
            }
        }

        /// <summary>
        /// Fills the panel, property and method caches from every type marked with
        /// EvalClassAttribute or EvalPanelAttribute. A ReflectionTypeLoadException raised while
        /// scanning the loaded assemblies reaches the outer catch and ends the scan, so no files
        /// are loaded in that run.
        /// </summary>
        public void AnalyseAllEvalClasses()
        {
            try
            {
                var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                // Assemblies already loaded are scanned first. The files loop then loads only
                // zalvitor*.dll files whose path does not match an already loaded assembly (a dynamic
                // assembly has no path: asking its Location throws).
                foreach (var evalType in GetTypesWithEvalAttribute(AppDomain.CurrentDomain.GetAssemblies()))
                {
                    AnalyzeLibrary(evalType);
                }

                var dllFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "zalvitor*.dll");
                foreach (var assembly in dllFiles)
                {
                    if (!loadedAssemblies.Any(a => !a.IsDynamic && a.Location == assembly))
                    {
                        try
                        {
                            // Errors are caught per file, so one library that fails to load or
                            // scan does not stop the others.
                            var newAssembly = Assembly.LoadFile(assembly);
                            foreach (var evalType in GetTypesWithEvalAttribute(new[] { newAssembly }))
                            {
                                AnalyzeLibrary(evalType);
                            }
                        }
                        catch (ReflectionTypeLoadException rte)
                        {
                            Logger.Error(rte, $"error analyzing dynamic library {assembly}");
                            foreach (var ex in rte.LoaderExceptions)
                            {
                                Logger.Error(ex);
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e);
                        }
                    }
                }
            }
            catch (ReflectionTypeLoadException rte)
            {
                Logger.Error(rte, $"error analyzing");
                foreach (var ex in rte.LoaderExceptions)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Registers one type: its panel name if it has EvalPanelAttribute, and its
        /// EvalMethodAttribute properties and methods under the type's ToString() key. Unlike
        /// AnalyseClass, methods without the attribute are not callable. Keys already present are
        /// skipped, so the first registration wins.
        /// </summary>
        private void AnalyzeLibrary(Type evalType)
        {
            try
            {
                if (evalType.GetCustomAttributes(typeof(EvalPanelAttribute), true).Length > 0)
                {
                    var paneName = ((EvalPanelAttribute)evalType.GetCustomAttributes(typeof(EvalPanelAttribute), true).First()).PanelName;
                    if (!MyPanelCache.ContainsKey(paneName))
                        MyPanelCache.Add(paneName, evalType);
                }

                if (!myPropertyCache.ContainsKey(evalType.ToString()))
                {
                    myPropertyCache.Add(evalType.ToString(), evalType.GetRuntimeProperties().Where(t => t.GetCustomAttributes(typeof(EvalMethodAttribute), true).Length > 0).ToList());
                }

                if (!MyMethodCache.ContainsKey(evalType.ToString()))
                {
                    MyMethodCache.Add(evalType.ToString(), evalType.GetRuntimeMethods().Where(t => t.GetCustomAttributes(typeof(EvalMethodAttribute), true).Length > 0).Select(m => GenerateEvalMethodInfo(m, evalType.GetTypeInfo())).ToList());
                }
            }
            catch (ReflectionTypeLoadException rte)
            {
                Logger.Error(rte, $"error analyzeLibrary {evalType}");
                foreach (var ex in rte.LoaderExceptions)
                {
                    Logger.Error(ex);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Yields types lazily, so a GetTypes exception surfaces in the caller's foreach, which is
        /// why both callers catch ReflectionTypeLoadException around their loops.
        /// </summary>
        private IEnumerable<Type> GetTypesWithEvalAttribute(Assembly[] assemblies)
        {
            // Only assemblies whose full name contains "zalvitor", in any case, are searched.
            foreach (var assembly in assemblies.Where(a => Path.GetFileName(a.FullName).Contains("zalvitor", StringComparison.CurrentCultureIgnoreCase)))
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.GetCustomAttributes(typeof(EvalClassAttribute), true).Length > 0 || type.GetCustomAttributes(typeof(EvalPanelAttribute), true).Length > 0)
                    {
                        yield return type;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Uses the same case-insensitive name match as Execute, so a true result means Execute
        /// will find a method.
        /// </summary>
        public bool MethodExists(string methodName)
        {
            return MyMethodCache.Any(m => m.Value.Any(v => v.Name.ToLower() == methodName.ToLower()));
        }
        /// <summary>
        /// Builds a lowercase lookup of every name a member of the value's enum type can be called
        /// by; only the value's type is used. A member with a TranslateAttribute name is keyed by
        /// that name and, unless translateOnly, also by its aliases and its own name where these
        /// are not taken. For Open with translated name Openen and alias start, the keys are
        /// openen, start and open.
        /// </summary>
        public Dictionary<string, EvalTranslateInfo> AnalyseEnum(Enum value, bool translateOnly = false)
        {
            var result = new Dictionary<string, EvalTranslateInfo>();

            Type type = value.GetType();
            string[] names = Enum.GetNames(type);
            foreach (string name in names)
            {
                var attribute = type.GetField(name).GetCustomAttributes(false).OfType<TranslateAttribute>().SingleOrDefault();
                if (attribute != null && !string.IsNullOrEmpty(attribute.Name))
                {
                    var names1 = attribute.Aliasses.ToList();
                    names1.Add(name);
                    // Add throws on a key already present, so translated names must differ from
                    // each other and from earlier members' plain names. The (int) cast needs an
                    // enum whose underlying type is int.
                    result.Add(attribute.Name.ToLower(), new EvalTranslateInfo
                    {
                        Id = (int)Enum.Parse(value.GetType(), name),
                        Description = attribute.Description,
                        Name = attribute.Name,
                        Aliasses = attribute.Aliasses
                    });
                    if (translateOnly)
                        continue;
                    foreach (var s in names1)
                    {
                        if (!result.ContainsKey(s.ToLower()))
                        {
                            result.Add(s.ToLower(), new EvalTranslateInfo
                            {
                                Id = (int)Enum.Parse(value.GetType(), name),
                                Description = attribute.Description,
                                Name = attribute.Name,
                                Aliasses = attribute.Aliasses
                            });
                        }
                    }
                }
                else
                {
                    result.Add(name.ToLower(), new EvalTranslateInfo { Id = (int)Enum.Parse(value.GetType(), name), Name = name });
                }
            }

            return result;

        }

        /// <summary>
        /// Splits text into statements at the exact sequence ;\r\n outside quotes. Spaces after a
        /// separator character are dropped, so ; \r\n also splits. Separator characters that do not
        /// complete the sequence are put back into the line. For x;\r\ny the result is x and y.
        /// </summary>
        public List<string> SplitonCrLf(string commandLine)
        {
            var lines = new List<string>();
            var inQuote = false;
            var quoteChar = ' ';
            var setLine = "";
            var eofChar = "";
            foreach (var ch in commandLine)
            {
                // Only the first quote character seen, double or single, ever toggles quoting,
                // since quoteChar is never reset; the other kind is then ordinary text.
                if (ch == '\"' || ch == '\'')
                {
                    if (quoteChar == ' ' || quoteChar == ch)
                    {
                        inQuote = !inQuote;
                        quoteChar = ch;
                    }
                }

                if (inQuote)
                {
                    setLine = $"{setLine}{ch}";
                    continue;
                }

                // Pending separator characters wait in eofChar. For a; b the space after ; is
                // dropped and b is appended as ;b, giving a;b.
                if (ch == '\r' || ch == ';' || ch == '\n' || (!string.IsNullOrEmpty(eofChar) && ch == ' '))
                {
                    if (ch != ' ')
                        eofChar = $"{eofChar}{ch}";
                    if (eofChar == ";\r\n")
                    {
                        lines.Add(setLine);
                        setLine = "";
                        eofChar = "";
                    }
                }
                else
                {
                    setLine = $"{setLine}{eofChar}{ch}";
                    eofChar = "";
                }
            }

            // Leftover text, including an unfinished separator such as a trailing ;\r, becomes the
            // last line; text ending exactly in ;\r\n adds no empty line.
            if (!string.IsNullOrEmpty(setLine) || !string.IsNullOrEmpty(eofChar))
            {
                setLine += eofChar;
                lines.Add(setLine);
            }
            return lines;
        }

        /// <summary>
        /// Runs a command and returns its result as T, or ifnull. A blank command asked for a bool
        /// returns true. SQL text, as judged by IsSql, yields ifnull, with errors only logged.
        /// Anything else is parsed as name(arguments) and executed with hwnd 0, so an eval class
        /// built here receives Instance.Parents[0] as its parent.
        /// </summary>
        public T Eval<T>(string command, T ifnull = default)
        {
            if (command.IsBlank())
            {
                if (typeof(T) == typeof(bool))
                    return (T)(object)true;
            }
            string sqlError = default;
            if (command.IsSql())
            {
                var error = string.Empty;
                // Statements are split at every semicolon, and empty pieces are dropped.
                var sqlcomments = command.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var c in sqlcomments)
                {
                    sqlBase.ExecuteQuery(c, out sqlError, "", true);
                    error = error + sqlError;
                }
                if (!string.IsNullOrWhiteSpace(error))
                {
                    Logger.Info(command);
                    Logger.Info($"SQL error: {error}");
                }
            }
            else
            {
                var parameters = AnalyseCommand(command);
                if (parameters.Any(x => x.Key == MethodElements.functionName))
                {
                    var methodName = parameters.First(x => x.Key == MethodElements.functionName).Value;
                    // Arguments arrive as trimmed strings and rely on AppendOptionalParameters to
                    // convert them.
                    var parms = parameters.Where(x => x.Key == MethodElements.parameter).Select(x => (object)x.Value.ToString().Trim()).ToArray();
                    // A result that is not a T falls back to ifnull, and Execute's "error..."
                    // strings only pass through when T is string or object.
                    var result = Execute(0, methodName, parms);
                    return result is T typed ? typed : ifnull;
                }
            }
            return ifnull;
        }

    }
}
