/*
 * A SQLite row for one log entry, with ToString rendering it as the text used in shared logs.
 */
using Microsoft.Extensions.Logging;
using Prisavo.Client.SQLite;
using System;
using System.Text;


namespace PasswordServer.Client.Logging
{
    public class Log : DataModelBase
    {

        public DateTimeOffset LogTime { get; set; }


        public LogLevel LogLevel { get; set; }


        public string StackTrace { get; set; }


        public string Message { get; set; } = string.Empty;


        public override string ToString()
        {
            // The time is converted to local time and printed in round-trip "O" format, followed
            // by the level and the message. A stack trace, when present, goes on its own line.
            var sb = new StringBuilder($"{LogTime.ToLocalTime():O} {LogLevel}: ");
            sb.Append(Message);
            if (!string.IsNullOrEmpty(StackTrace))
            {
                sb.Append($"\n{StackTrace}");
            }
            return sb.ToString();
        }
    }
}
