// Stand-in for the BelveNex host: runs the steps of a task file with a plugin.
// Usage: mono BelveNex.Plugins.exe <plugin.dll> <task.xml>
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BelveNex.Plugins.Runtime
{
    /// <summary>
    /// The host's part: loads a plugin, creates its [Plugin] runtime, and runs a task's steps in
    /// order. Sessions, variables and datasets live here, shared by the steps of one task.
    /// </summary>
    public class TaskRunner
    {
        internal const string SessionSetting = "SESSION";

        private readonly Assembly plugin;
        private readonly AmRuntime runtime;
        private readonly TextWriter output;
        private string step;

        public TaskRunner(Assembly plugin, TextWriter output)
        {
            this.plugin = plugin;
            this.output = output;
            var runtimeType = plugin.GetTypes().Single(t => t.GetCustomAttribute<PluginAttribute>() != null);
            runtime = (AmRuntime)Activator.CreateInstance(runtimeType);
            runtime.Callback = this;
            output.WriteLine($"Plugin {runtimeType.GetCustomAttribute<PluginAttribute>().DefinedBy.Name} started ({runtimeType.Name}).");
        }

        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();

        public Dictionary<string, DataTable> Datasets { get; } = new Dictionary<string, DataTable>();

        internal Dictionary<string, object> Sessions { get; } = new Dictionary<string, object>();

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: BelveNex.Plugins.exe <plugin.dll> <task.xml>");
                return 2;
            }
            var runner = new TaskRunner(Assembly.LoadFrom(args[0]), Console.Out);
            try
            {
                runner.Run(XDocument.Load(args[1]).Root);
                return 0;
            }
            catch (Exception ex)
            {
                var code = (ex as ActivityException)?.ErrorCode;
                Console.WriteLine($"Step {runner.step} failed: {(code == null ? string.Empty : code + ": ")}{ex.Message}");
                return 1;
            }
            finally
            {
                runner.PrintResults();
            }
        }

        /// <summary>Runs every step of the task in order; the first failing step stops it.</summary>
        public void Run(XElement task)
        {
            foreach (var element in task.Elements())
            {
                RunStep(element);
            }
        }

        public void RunStep(XElement element)
        {
            step = element.Name.LocalName;
            if (step == "Variable")
            {
                Variables[(string)element.Attribute("Name")] = (string)element.Attribute("Value") ?? string.Empty;
                return;
            }
            var activity = plugin.GetTypes().SingleOrDefault(t => t.Name == step + "Activity")
                ?? throw new InvalidOperationException($"The plugin has no activity {step}.");
            var runtimeType = plugin.GetTypes().Single(t => t.GetCustomAttribute<ActivityRuntimeAttribute>()?.Executes == activity);
            var binderType = activity.BaseType.GetGenericArguments()[0];
            var binder = (ActivityBinder)Activator.CreateInstance(binderType);
            binder.Host = this;
            var values = element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
            foreach (var setting in values.Where(v => v.Key != SessionSetting))
            {
                var property = binderType.GetProperty(setting.Key)
                    ?? throw new InvalidOperationException($"{step} has no setting {setting.Key}.");
                var type = property.PropertyType;
                property.SetValue(binder, type.IsEnum ? Enum.Parse(type, setting.Value) : Convert.ChangeType(setting.Value, type));
            }
            var activityRuntime = (ActivityRuntime)Activator.CreateInstance(runtimeType);
            activityRuntime.Runtime = runtime;
            values.TryGetValue(SessionSetting, out var session);
            output.WriteLine($"[{step}]");
            activityRuntime.Execute(new RuntimeEventArgs { Binder = binder, SessionName = session, Parameters = new AmlParam(values) });
        }

        public DataSet GetDataset(string name)
        {
            var dataSet = new DataSet();
            dataSet.Tables.Add(Datasets[name].Copy());
            return dataSet;
        }

        internal void Log(string message)
        {
            output.WriteLine("  " + message);
        }

        /// <summary>Puts the value of each declared %name% variable in the text.</summary>
        internal string Expand(string text)
        {
            return text == null ? null : Regex.Replace(text, "%([^%]+)%", m => Variables.TryGetValue(m.Groups[1].Value, out var v) ? v : m.Value);
        }

        public void PrintResults()
        {
            foreach (var variable in Variables)
            {
                output.WriteLine($"Variable {variable.Key} = {variable.Value}");
            }
            foreach (var dataset in Datasets)
            {
                output.WriteLine($"Dataset {dataset.Key}: {string.Join(" | ", dataset.Value.Columns.Cast<DataColumn>().Select(c => c.ColumnName))}");
                foreach (DataRow row in dataset.Value.Rows)
                {
                    output.WriteLine("  " + string.Join(" | ", row.ItemArray));
                }
            }
        }
    }
}
