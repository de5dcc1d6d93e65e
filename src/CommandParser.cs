/*
 * Turns command templates such as "give <string> <int>" into anchored, case-insensitive regular
 * expressions, then sends each input line to the handler whose pattern matches it. Each
 * RegisterCommand overload calls CreatePattern, which builds one Placeholder with a value parser
 * for each <type> token, and stores the handler under the resulting pattern. ExecuteCommand
 * matches the line, runs each placeholder's parser on its captured, unquoted text and invokes the
 * handler. It returns the handler's reply, or an echo of the template with the arguments filled in
 * when that reply is null or empty; parse and handler errors come back as a reply message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public class CommandParser
{
    /// <summary>
    /// Keyed by the generated pattern, so registering a template that yields the same pattern
    /// replaces the earlier definition.
    /// </summary>
    private readonly Dictionary<string, CommandDefinition> commands = new Dictionary<string, CommandDefinition>();

    public void RegisterCommand(string commandTemplate, Func<string> action)
    {
        var (key, placeholders) = CreatePattern(commandTemplate);
        commands[key] = new CommandDefinition(placeholders, action, commandTemplate);
    }

    /// <summary>
    /// The type arguments must match the placeholder types in order (&lt;int&gt; int, &lt;float&gt;
    /// float, &lt;bool&gt; bool, &lt;string&gt; string), because the parsed values reach
    /// DynamicInvoke as boxed objects; a mismatch fails at execution and comes back as an error
    /// reply.
    /// </summary>
    public void RegisterCommand<T1>(string commandTemplate, Func<T1, string> action)
    {
        var (key, placeholders) = CreatePattern(commandTemplate);
        commands[key] = new CommandDefinition(placeholders, action, commandTemplate);
    }

    public void RegisterCommand<T1, T2>(string commandTemplate, Func<T1, T2, string> action)
    {
        var (key, placeholders) = CreatePattern(commandTemplate);
        commands[key] = new CommandDefinition(placeholders, action, commandTemplate);
    }

    public void RegisterCommand<T1, T2, T3>(string commandTemplate, Func<T1, T2, T3, string> action)
    {
        var (key, placeholders) = CreatePattern(commandTemplate);
        commands[key] = new CommandDefinition(placeholders, action, commandTemplate);
    }

    public void RegisterCommand<T1, T2, T3, T4>(string commandTemplate, Func<T1, T2, T3, T4, string> action)
    {
        var (key, placeholders) = CreatePattern(commandTemplate);
        commands[key] = new CommandDefinition(placeholders, action, commandTemplate);
    }

    public void RegisterCommand<T1, T2, T3, T4, T5>(string commandTemplate, Func<T1, T2, T3, T4, T5, string> action)
    {
        var (key, placeholders) = CreatePattern(commandTemplate);
        commands[key] = new CommandDefinition(placeholders, action, commandTemplate);
    }

    /// <summary>
    /// Action handlers are wrapped to return null, so their reply is always the default echo of the
    /// template.
    /// </summary>
    public void RegisterCommand(string commandTemplate, Action action)
    {
        RegisterCommand(commandTemplate, () =>
        {
            action();
            return null;
        });
    }

    public void RegisterCommand<T1>(string commandTemplate, Action<T1> action)
    {
        RegisterCommand(commandTemplate, (T1 arg1) =>
        {
            action(arg1);
            return null;
        });
    }

    public void RegisterCommand<T1, T2>(string commandTemplate, Action<T1, T2> action)
    {
        RegisterCommand(commandTemplate, (T1 arg1, T2 arg2) =>
        {
            action(arg1, arg2);
            return null;
        });
    }

    public string ExecuteCommand(string commandLine)
    {
        // The first pattern that matches handles the line. Since patterns are anchored, "give
        // sword 3" matches "give <string> <int>" but not "give <string>".
        foreach (var (pattern, commandDef) in commands)
        {
            Match match = Regex.Match(commandLine, pattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    // Parsing runs inside the try, so an input like "vsync abc", where int.Parse
                    // throws, becomes an error reply.
                    object[] args = commandDef.Placeholders
                        .Select(ph => ph.Parser(Unquote(match.Groups[ph.Name].Value)))
                        .ToArray();

                    var result = commandDef.Action.DynamicInvoke(args) as string;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = GenerateDefaultReturnMessage(commandDef.OriginalTemplate, match);
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // DynamicInvoke wraps exceptions thrown by the handler; the reply gives the
                    // handler's own message.
                    if (ex is TargetInvocationException { InnerException: not null })
                        ex = ex.InnerException;

                    Debug.LogError(ex);
                    return "Error executing command: " + ex.Message;
                }
            }
        }
        // Also reached for a known command word given the wrong number or form of arguments.
        return "Unknown command or invalid format.";
    }

    private static (string pattern, List<Placeholder> placeholders) CreatePattern(string template)
    {
        var placeholders = new List<Placeholder>();

        // Each <word> becomes a group named after the word itself. \S+ is tried first, so a quoted
        // token without spaces keeps its quotes until Unquote; a quoted value with spaces matches
        // only through the second branch once the anchors force backtracking.
        string pattern = Regex.Replace(template, @"<(\w+)>", match =>
        {
            string type = match.Groups[1].Value;
            Func<string, object> parser;

            switch (type)
            {
                case "string":
                    parser = value => value;
                    break;

                case "int":
                    parser = value => int.Parse(value);
                    break;

                case "float":
                    parser = value =>
                    {
                        if (TryParseFloat(value, out float f))
                            return f;
                        throw new Exception("Could not parse float: " + value);
                    };
                    break;

                case "bool":
                    parser = value =>
                    {
                        if (TryParseBool(value, out bool b))
                            return b;
                        throw new Exception("Could not parse bool: " + value);
                    };
                    break;

                default:
                    // An unknown type word throws during RegisterCommand, not when a command runs.
                    throw new Exception("Placeholder type not recognized: " + type);
            }

            placeholders.Add(new Placeholder(type, typeof(string), parser));

            // The pattern for any placeholder: either a quoted string or a contiguous non-whitespace token.
            return @"(?<" + type + @">\S+|""[^""]+"")";
        });

        return ("^" + pattern + "$", placeholders);
    }

    /// <summary>
    /// The reply is rebuilt from the template, not the input, so a template "echo &lt;string&gt;"
    /// given ECHO "hi there" replies "echo hi there".
    /// </summary>
    private static string GenerateDefaultReturnMessage(string template, Match match)
    {
        string result = Regex.Replace(template, @"<(\w+)>", m =>
        {
            string placeholderName = m.Groups[1].Value;
            return Unquote(match.Groups[placeholderName].Value);
        });

        return result;
    }

    private static string Unquote(string value)
    {
        // Both the handlers and the echoed message get a quoted argument without its quotes.
        if (value.StartsWith("\"") && value.EndsWith("\"") && value.Length >= 2)
        {
            // Strips one pair only. A lone quote has length 1, so the length check leaves it
            // unchanged.
            value = value.Substring(1, value.Length - 2);
        }
        return value;
    }

    /// <summary>
    /// Accepts true or false in any letter case, then any integer, with a positive value meaning
    /// true: "1" gives true, while "0" and "-3" give false.
    /// </summary>
    private static bool TryParseBool(string value, out bool result)
    {
        if (bool.TryParse(value, out result))
            return true;

        if (int.TryParse(value, out int intValue))
        {
            result = intValue > 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Commas become dots and the separator is fixed to ".", so "1,5" gives 1.5 in any culture,
    /// while "1,000" becomes "1.000" and parses as 1.
    /// </summary>
    private static bool TryParseFloat(string value, out float result)
    {
        var numberFormat = new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
            CurrencyDecimalSeparator = "."
        };
        const NumberStyles styles = NumberStyles.Float;

        value = value.Replace(',', '.');

        return float.TryParse(value, styles, numberFormat, out result);
    }


    /// <summary>
    /// Name is the type word and doubles as the regex group name.
    /// </summary>
    private class Placeholder
    {
        public string Name { get; }
        public Type Type { get; }
        public Func<string, object> Parser { get; }

        public Placeholder(string name, Type type, Func<string, object> parser)
        {
            Name = name;
            Type = type;
            Parser = parser;
        }
    }

    private class CommandDefinition
    {
        public List<Placeholder> Placeholders { get; }

        public Delegate Action { get; }

        public string OriginalTemplate { get; }

        public CommandDefinition(List<Placeholder> placeholders, Delegate action, string originalTemplate)
        {
            Placeholders = placeholders;
            Action = action;
            OriginalTemplate = originalTemplate;
        }
    }
}
