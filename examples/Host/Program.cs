using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;

namespace Host
{
    /// <summary>
    /// Does the course web page's part for a control: creates the control named on the command line
    /// in a Form, sets the page's object parameters (properties and public fields, Name=Value) before
    /// it loads, calls the page's script (public methods, Name=Value, the value text or @file) once
    /// the form is shown, and prints each event the control raises and each method's return value.
    /// A method with several parameters takes them separated by commas.
    /// Usage: Host Namespace.Control [Name=Value ...]
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Type type = FindType(args[0]);
            if (type == null)
            {
                Console.WriteLine("no control " + args[0]);
                return 1;
            }
            Control control = (Control)Activator.CreateInstance(type);
            List<KeyValuePair<MethodInfo, string>> calls = new List<KeyValuePair<MethodInfo, string>>();
            foreach (string arg in args.Skip(1))
            {
                int iEq = arg.IndexOf('=');
                string strName = iEq < 0 ? arg : arg.Substring(0, iEq);
                string strValue = iEq < 0 ? "" : arg.Substring(iEq + 1);
                if (strValue.StartsWith("@"))
                {
                    strValue = File.ReadAllText(strValue.Substring(1));
                }
                PropertyInfo prop = type.GetProperty(strName);
                FieldInfo field = type.GetField(strName);
                if (prop != null)
                {
                    prop.SetValue(control, Convert(strValue, prop.PropertyType));
                }
                else if (field != null)
                {
                    field.SetValue(control, Convert(strValue, field.FieldType));
                }
                else
                {
                    calls.Add(new KeyValuePair<MethodInfo, string>(type.GetMethods().First(m => m.Name == strName), strValue));
                }
            }
            foreach (EventInfo ev in type.GetEvents(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                ev.AddEventHandler(control, Printer(ev));
            }

            Form form = new Form { Text = type.FullName, Width = Math.Max(control.Width + 40, 800), Height = Math.Max(control.Height + 60, 600) };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // a page that unloads disposes its controls while their windows are still there
            form.FormClosing += delegate { control.Dispose(); };
            form.Shown += delegate
            {
                foreach (KeyValuePair<MethodInfo, string> call in calls)
                {
                    ParameterInfo[] ps = call.Key.GetParameters();
                    string[] values = ps.Length > 1 ? call.Value.Split(new[] { ',' }, ps.Length) : new[] { call.Value };
                    object[] callArgs = ps.Select((p, i) => i < values.Length ? Convert(values[i], p.ParameterType) : p.DefaultValue).ToArray();
                    object result = call.Key.Invoke(control, callArgs);
                    Console.WriteLine("{0}() returned {1}", call.Key.Name, call.Key.ReturnType == typeof(void) ? "(void)" : result ?? "null");
                }
            };
            Application.Run(form);
            return 0;
        }

        static Type FindType(string strName)
        {
            foreach (string strFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type type = Assembly.LoadFrom(strFile).GetType(strName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        static object Convert(string strValue, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, strValue);
            }
            return System.Convert.ChangeType(strValue, type);
        }

        static void Print(string strEvent, object[] args)
        {
            Console.WriteLine("event {0}({1})", strEvent, string.Join(", ", args.Select(a => a ?? "null")));
        }

        /// <summary>
        /// A handler of the event's own delegate type that prints the event's name and arguments.
        /// </summary>
        static Delegate Printer(EventInfo ev)
        {
            ParameterExpression[] ps = ev.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression call = Expression.Call(typeof(Program).GetMethod("Print", BindingFlags.NonPublic | BindingFlags.Static), Expression.Constant(ev.Name),
                Expression.NewArrayInit(typeof(object), ps.Select(p => (Expression)Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(ev.EventHandlerType, call, ps).Compile();
        }
    }
}
