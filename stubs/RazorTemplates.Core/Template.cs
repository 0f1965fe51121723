// Stand-in for RazorTemplates.Core (not served): Template.Compile parses the Razor text with Microsoft's Razor parser
// (System.Web.Razor) and compiles the generated class with the framework's C# compiler (CodeDom; mcs under Mono).
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Razor;
using System.Web.Razor.Generator;
using Microsoft.CSharp;

namespace RazorTemplates.Core
{
    public interface ITemplate<in T>
    {
        string Render(T model);
    }

    /// <summary>Base class of the compiled templates: Model is dynamic, @expressions are written as text, not HTML-encoded.</summary>
    public abstract class TemplateBase
    {
        private StringBuilder _output;

        public dynamic Model { get; set; }

        public abstract void Execute();

        public virtual void Write(object value)
        {
            if (value != null)
                _output.Append(value);
        }

        public virtual void WriteLiteral(object value)
        {
            if (value != null)
                _output.Append(value);
        }

        internal string Run(object model)
        {
            _output = new StringBuilder();
            Model = model;
            Execute();
            return _output.ToString();
        }
    }

    internal class CompiledTemplate<T> : ITemplate<T>
    {
        private readonly Type _type;

        public CompiledTemplate(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// The model is handed to the template as an ExpandoObject: a dictionary's entries, or else the object's
        /// properties, become its members, so the template reads them as @Model.Name.
        /// </summary>
        public string Render(T model)
        {
            return ((TemplateBase)Activator.CreateInstance(_type)).Run(ToExpando(model));
        }

        private static ExpandoObject ToExpando(object model)
        {
            if (model is ExpandoObject expando)
                return expando;
            IDictionary<string, object> members = new ExpandoObject();
            if (model is IDictionary<string, object> dictionary)
            {
                foreach (var item in dictionary)
                    members[item.Key] = item.Value;
            }
            else if (model != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(model))
                    members[property.Name] = property.GetValue(model);
            }
            return (ExpandoObject)members;
        }
    }

    public static class Template
    {
        private const string Namespace = "RazorTemplates.Compiled";

        /// <summary>Compiles the template; a parse or compile error throws with the compiler's messages.</summary>
        public static ITemplate<dynamic> Compile(string source)
        {
            return Compile<object>(source);
        }

        public static ITemplate<T> Compile<T>(string source)
        {
            var className = "Template_" + Guid.NewGuid().ToString("N");
            var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = typeof(TemplateBase).FullName,
                DefaultClassName = className,
                DefaultNamespace = Namespace,
                GeneratedClassContext = new GeneratedClassContext("Execute", "Write", "WriteLiteral")
            };
            foreach (var ns in new[] { "System", "System.Collections.Generic", "System.Linq", "System.Text" })
                host.NamespaceImports.Add(ns);

            GeneratorResults generated;
            using (var reader = new StringReader(source ?? string.Empty))
                generated = new RazorTemplateEngine(host).GenerateCode(reader);
            if (!generated.Success)
                throw new InvalidOperationException("Template parse error: " +
                    string.Join("; ", generated.ParserErrors.Select(e => e.Message + " (" + e.Location + ")")));

            var parameters = new CompilerParameters { GenerateInMemory = true, GenerateExecutable = false };
            // The template may name any type the program has loaded, as with the original.
            foreach (var location in AppDomain.CurrentDomain.GetAssemblies()
                         .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
                         .Select(a => a.Location)
                         .GroupBy(l => Path.GetFileName(l), StringComparer.OrdinalIgnoreCase)
                         .Select(g => g.First()))
                parameters.ReferencedAssemblies.Add(location);
            foreach (var name in new[] { "System.dll", "System.Core.dll", "Microsoft.CSharp.dll" })
                if (!parameters.ReferencedAssemblies.Cast<string>().Any(l => Path.GetFileName(l).Equals(name, StringComparison.OrdinalIgnoreCase)))
                    parameters.ReferencedAssemblies.Add(name);

            CompilerResults compiled;
            using (var provider = new CSharpCodeProvider())
                compiled = provider.CompileAssemblyFromDom(parameters, generated.GeneratedCode);
            var errors = compiled.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).ToList();
            if (errors.Count > 0)
                throw new InvalidOperationException("Template compile error: " +
                    string.Join("; ", errors.Select(e => e.ErrorText + " (line " + e.Line + ")")));

            return new CompiledTemplate<T>(compiled.CompiledAssembly.GetType(Namespace + "." + className));
        }
    }
}
