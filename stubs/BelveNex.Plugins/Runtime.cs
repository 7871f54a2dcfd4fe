// Stand-in for the BelveNex platform SDK (namespace BelveNex.Plugins.Runtime): the runtime side
// that a plugin's activities derive from. Only the members the plugin calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelveNex.Plugins.Runtime
{
    /// <summary>Names the activity that a runtime class executes.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityRuntimeAttribute : Attribute
    {
        public Type Executes { get; set; }
    }

    /// <summary>The step's settings as written in the task.</summary>
    public class AmlParam
    {
        internal AmlParam(IDictionary<string, string> values)
        {
            Values = values;
        }

        internal IDictionary<string, string> Values { get; }
    }

    public class ExecuteArgs
    {
        public object Binder { get; internal set; }

        public string SessionName { get; internal set; }
    }

    public class RuntimeEventArgs : ExecuteArgs
    {
        public AmlParam Parameters { get; internal set; }
    }

    /// <summary>A plugin's runtime; Callback is the host's services.</summary>
    public abstract class AmRuntime
    {
        public TaskRunner Callback { get; internal set; }
    }

    /// <summary>Base of an activity's runtime class: ExecuteStep runs one step of a task.</summary>
    public abstract class ActivityRuntime
    {
        public AmRuntime Runtime { get; internal set; }

        protected int Progress { get; set; }

        private TaskRunner Host => Runtime.Callback;

        protected abstract void ExecuteStep(ExecuteArgs args);

        internal void Execute(ExecuteArgs args)
        {
            ExecuteStep(args);
        }

        protected void Log(string format, params object[] args)
        {
            Host.Log(args != null && args.Length > 0 ? string.Format(format, args) : format);
        }

        /// <summary>Runs the action; an exception it throws fails the step.</summary>
        protected void Muffle(Action action)
        {
            action();
        }

        protected void PumpMessages()
        {
        }

        protected void AddSession(string name, object session, bool shared)
        {
            Host.Sessions[name ?? string.Empty] = session;
        }

        protected object GetSession(string name)
        {
            if (!Host.Sessions.TryGetValue(name ?? string.Empty, out var session))
            {
                throw new InvalidOperationException($"No session named \"{name}\".");
            }
            return session;
        }

        protected void RemoveSession(string name)
        {
            Host.Sessions.Remove(name ?? string.Empty);
        }

        protected string GetSessionName(AmlParam parameters)
        {
            return parameters.Values.TryGetValue(TaskRunner.SessionSetting, out var name) ? name : null;
        }

        protected void ValidateVariable(string name)
        {
            if (!Host.Variables.ContainsKey(name ?? string.Empty))
            {
                throw new InvalidOperationException($"Variable \"{name}\" is not declared.");
            }
        }

        protected void UpdateVariable(string name, object value)
        {
            Host.Variables[name] = ConvertResultObjectToString(value);
        }

        protected bool VariableExists(string name)
        {
            return Host.Variables.ContainsKey(name) || Host.Datasets.ContainsKey(name);
        }

        protected void CreateDataset(string name, Types.DataSet dataset)
        {
            Host.Datasets[name] = dataset.Table;
        }

        protected string ConvertResultObjectToString(object value)
        {
            return value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
