/*
 * Declares a name-based evaluator with members that analyse classes and enums, caches for methods
 * and panels, and calls that reach methods, properties and scripts by string name.
 */
using _selraLio.Eval;
using System;
using System.Collections.Generic;

namespace _selraLio.Interfaces;

public interface IEvalManager
{
    string METHODENAME { get; }
    string PARAMETER { get; }

    IPortal Parent { get; set; }

    void AnalyseClass(object analyse, bool propertyOnly = false);
    /// <summary>
    /// Each method name maps to a list of EvalMethodInfo, so one name can hold several entries.
    /// </summary>
    Dictionary<string, List<EvalMethodInfo>> MyMethodCache { get; }
    UserPanelBase GetPanel(string layoutName);
    Dictionary<string, Type> MyPanelCache { get; }
    IZWorkLayout VelravexLayout { get; set; }

    object Execute(int hWnd, string methodName, object[] parameters, InformProgressDelegate informProgress = null);

    void SetProperty(object obj, string propertyName, object value);

    object GetProperty(object obj, string propertyName);



    object RunScript(string script, params object[] parameter);
    string Owner { get; set; }

    void AnalyseAllEvalClasses();
    /// <summary>
    /// This overload takes the method name and its parameters in a single string, unlike the
    /// earlier Execute, which takes them as an object array.
    /// </summary>
    object Execute(int hWnd, string methodNameAndParamters);
    bool MethodExists(string methodName);

    Dictionary<string, EvalTranslateInfo> AnalyseEnum(System.Enum command, bool TranslateOnly = false);
    List<string> SplitonCrLf(string commandLine);
    T Eval<T>(string v, T ifnull = default);
}
