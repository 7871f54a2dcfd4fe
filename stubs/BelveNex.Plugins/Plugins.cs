// Stand-in for the BelveNex platform SDK (namespace BelveNex.Plugins): only what the plugin calls.
using System;

namespace BelveNex.Plugins
{
    /// <summary>Fails a step with an error code and a message formatted with its arguments.</summary>
    public class ActivityException : Exception
    {
        public ActivityException(Enum errorCode, string message, params object[] args)
            : base(args != null && args.Length > 0 ? string.Format(message, args) : message)
        {
            ErrorCode = errorCode;
        }

        public Enum ErrorCode { get; }
    }

    /// <summary>Marks a plugin's runtime class; DefinedBy names the plugin's definition.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginAttribute : Attribute
    {
        public Type DefinedBy { get; set; }
    }

    /// <summary>An activity of a plugin; TBinder is the type of its step settings.</summary>
    public abstract class Activity<TBinder> where TBinder : ActivityBinder, new()
    {
    }

    /// <summary>Base of the step settings. The R… values put the host's %name% variables in the raw text.</summary>
    public abstract class ActivityBinder
    {
        internal Runtime.TaskRunner Host { get; set; }

        protected string Text(string raw)
        {
            return Host == null ? raw : Host.Expand(raw);
        }

        protected int Number(string raw)
        {
            return int.Parse(Text(raw).Trim());
        }
    }
}
