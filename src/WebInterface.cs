/*
 * A small web server on the configured port: any request gets one HTML page listing each probe,
 * level sensor, S port, L port and user value with its display name, units and current value, as
 * the main window's tree shows them. The values come from what the command thread has already
 * read; nothing is sent to the controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using PelneRex.ReefStatus.ProfiLux;

namespace PelneRex.ReefStatus
{
    class WebInterface
    {
        private readonly HttpListener listener = new HttpListener();

        private readonly IProtocolCommands commands;

        private readonly ReefStatusFrame frame;

        /// <summary>
        /// Starts listening on every address of the machine at the given port. A port that cannot
        /// be opened goes to the frame's error log, and the instance serves nothing.
        /// </summary>
        public WebInterface(int port, IProtocolCommands commands, ReefStatusFrame frame)
        {
            this.commands = commands;
            this.frame = frame;
            listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://*:{0}/", port));
            try
            {
                listener.Start();
            }
            catch (Win32Exception ex)
            {
                // HttpListenerException on .NET Framework, SocketException under Mono
                frame.LogError(new ReefStatusException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to start the web interface on port {0}: {1}"), port, ex.Message), ex));
                return;
            }

            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Closes the port; the listening thread ends.
        /// </summary>
        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                try
                {
                    string page;
                    try
                    {
                        page = MakePage();
                    }
                    catch (Exception ex)
                    {
                        context.Response.StatusCode = 500;
                        page = "<html><body><p>" + WebUtility.HtmlEncode(ex.Message) + "</p></body></html>";
                    }

                    byte[] body = Encoding.UTF8.GetBytes(page);
                    context.Response.ContentType = "text/html; charset=utf-8";
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
                catch (IOException)
                {
                }
            }
        }

        private string MakePage()
        {
            ReefStatusSettings settings = frame.Settings;
            StringBuilder page = new StringBuilder();
            string title = WebUtility.HtmlEncode(Language.GetString("Reef Status"));
            page.Append("<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>" + title + "</h1>");

            AddSection(page, Language.GetString("Probes"), SensorData(commands.GetProbes(false, false)));
            AddSection(page, Language.GetString("Level Sensors"), SensorData(commands.GetLevelSensors(false, false)));
            AddSection(page, Language.GetString("S Ports"), DeviceData(commands.GetSPorts(false, false)));
            AddSection(page, Language.GetString("L Ports"), DeviceData(commands.GetLPorts(false, false)));

            List<WebData> user = new List<WebData>();
            foreach (UserValue value in settings.UserValues)
            {
                user.Add(new WebData(settings.GetGraphSettings(value.Info.Name), value.Value.ToString()));
            }

            AddSection(page, Language.GetString("User Parameters"), user);

            page.Append("</body></html>");
            return page.ToString();
        }

        private List<WebData> SensorData(Collection<SensorValue> values)
        {
            List<WebData> data = new List<WebData>();
            foreach (SensorValue value in values)
            {
                data.Add(new WebData(frame.Settings.GetGraphSettings(value.Sensor.Name), value.Value.ToString()));
            }

            return data;
        }

        /// <summary>
        /// Constant sockets are left out unless all sockets are shown, as in the tree.
        /// </summary>
        private List<WebData> DeviceData(Collection<DeviceValue> values)
        {
            List<WebData> data = new List<WebData>();
            foreach (DeviceValue value in values)
            {
                if (!value.Device.IsConstant || frame.Settings.ShowAllSockets)
                {
                    data.Add(new WebData(frame.Settings.GetGraphSettings(value.Device.Name), value.Value.ToString()));
                }
            }

            return data;
        }

        private static void AddSection(StringBuilder page, string heading, List<WebData> items)
        {
            page.Append("<h2>" + WebUtility.HtmlEncode(heading) + "</h2><table>");
            foreach (WebData item in items)
            {
                page.Append("<tr><td>" + WebUtility.HtmlEncode(item.NameWithUnits) + "</td><td>" + WebUtility.HtmlEncode(item.ValueString) + "</td></tr>");
            }

            page.Append("</table>");
        }
    }
}
