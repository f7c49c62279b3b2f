using System;
using System.Xml;
using System.IO;
using System.Configuration;
using System.Collections.Specialized;
using System.Web;
using System.Deployment.Application;

namespace RemoteTestRunner.BusinessLogic
{
    public class Utilities
    {
        public static string GetConnectionStringSetting(string connectionString, ConnectionStringSetting setting)
        {
            string[] items = null;
            string[] values = null;
            string ret = string.Empty;
            string key = string.Empty;
            int indexOf = 0;

            if (connectionString != null)
            {


                switch (setting)
                {
                    case ConnectionStringSetting.ApplicationName:
                        key = "application name";
                        break;
                    case ConnectionStringSetting.ConnectionTimeout:
                        key = "connect timeout;connection timeout";
                        break;
                    case ConnectionStringSetting.CurrentLanguage:
                        key = "current language";
                        break;
                    case ConnectionStringSetting.Database:
                        key = "initial catalog;database";
                        break;
                    case ConnectionStringSetting.Encrypt:
                        key = "encrypt";
                        break;
                    case ConnectionStringSetting.IntegratedSecurity:
                        key = "integrated security;trusted_connection";
                        break;
                    case ConnectionStringSetting.PacketSize:
                        key = "packet size";
                        break;
                    case ConnectionStringSetting.Password:
                        key = "password;pwd";
                        break;
                    case ConnectionStringSetting.PersistSecurityInfo:
                        key = "persist security info";
                        break;
                    case ConnectionStringSetting.DataSource:
                    case ConnectionStringSetting.Instance:
                    case ConnectionStringSetting.Server:
                    case ConnectionStringSetting.ServerAndInstance:
                        key = "data source;server;address;network address";
                        break;
                    case ConnectionStringSetting.UserId:
                        key = "user id";
                        break;
                    case ConnectionStringSetting.WorkstationId:
                        key = "workstation id";
                        break;
                }
                items = connectionString.Split(';');
                for (int i = 0; i <= items.Length - 1; i++)
                {
                    values = key.Split(';');
                    for (int j = 0; j <= values.Length - 1; j++)
                    {
                        if (items[i].Trim().ToLower().IndexOf(values[j]) >= 0)
                        {
                            ret = items[i].Substring(items[i].IndexOf("=") + 1);
                            break;
                        }
                    }
                    if (ret.Length > 0)
                        break;
                }
            }
            //return full connection string setting value except for server or instance
            //this will strip out the instance name
            if (setting == ConnectionStringSetting.Server)
            {
                indexOf = ret.IndexOf("\\");
                if (indexOf > 0)
                    ret = ret.Substring(0, indexOf);
            }
            else if (setting == ConnectionStringSetting.Instance)
            {
                indexOf = ret.IndexOf("\\");
                if (indexOf > 0 && indexOf + 1 < ret.Length)
                    ret = ret.Substring(indexOf + 1);
            }

            return ret;
        }
        public static string GetAttributeValue(XmlAttributeCollection attributes, string name)
        {
            string value = string.Empty;
            foreach (XmlAttribute attribute in attributes)
            {
                if (string.Equals(attribute.Name, name, StringComparison.InvariantCultureIgnoreCase))
                {
                    value = attribute.Value;
                    break;
                }
            }
            return value;
        }
    }

    public static class RtrSettings
    {
        private static bool _userSettings;
        static RtrSettings()
        {
            try
            {
                bool isDefaultSettings = Properties.Settings.Default.DefaultSettings;
                _userSettings = true;
                if (isDefaultSettings)
                {
                    UpdateSettingsForClickOnceUrlParameters();
                }
            }
            catch (ConfigurationErrorsException)
            {
                // app.config settings
                _userSettings = false;
            }
        }
        private static NameValueCollection GetQueryStringParameters()
        {

            System.Collections.Specialized.NameValueCollection parameters = new System.Collections.Specialized.NameValueCollection();
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                string queryString = ApplicationDeployment.CurrentDeployment.ActivationUri.Query;
                parameters = HttpUtility.ParseQueryString(queryString);
            }
            return parameters;
        }
        private static void UpdateSettingsForClickOnceUrlParameters()
        {
            var parameters = GetQueryStringParameters();
            if (parameters.Count > 0)
            {
                bool useRunnerService;
                //Check for parameters in Url

                if (bool.TryParse(parameters.Get("UseRunnerService"), out useRunnerService))
                {
                    UseRunnerService = useRunnerService;
                }

                if (!string.IsNullOrEmpty(parameters.Get("DataPath")))
                {
                    DataPath = parameters.Get("DataPath");
                }

                if (!string.IsNullOrEmpty(parameters.Get("RunnerServiceUrl")))
                {
                    RunnerServiceUrl = parameters.Get("RunnerServiceUrl");
                }
            }
        }
        public static string DataPath
        {
            get
            {
                if (_userSettings)
                {
                    return System.IO.Path.GetFullPath(Properties.Settings.Default.DataPath);
                }
                else
                {
                    return System.Configuration.ConfigurationManager.AppSettings["DataPath"];
                }
            }
            set
            {
                Properties.Settings.Default.DataPath = value;
            }
        }

        public static string WorkingFolder
        {
            get
            {
                if (_userSettings)
                {
                    return System.IO.Path.GetFullPath(Properties.Settings.Default.WorkingFolder);
                }
                else
                {
                    return System.Configuration.ConfigurationManager.AppSettings["WorkingFolder"];
                }
            }
            set { Properties.Settings.Default.WorkingFolder = value; }
        }

        public static string MSTestPath
        {
            get
            {
                if (_userSettings)
                {
                    return Properties.Settings.Default.MSTestPath;
                }
                else
                {
                    return System.Configuration.ConfigurationManager.AppSettings["MSTestPath"];
                }
            }
            set { Properties.Settings.Default.MSTestPath = value; }
        }
        public static int TestTimeoutSeconds
        {
            get
            {
                if (_userSettings)
                {
                    return Properties.Settings.Default.TestTimeoutSeconds;
                }
                else
                {
                    return int.Parse(System.Configuration.ConfigurationManager.AppSettings["TestTimeoutSeconds"]);
                }
            }
            set { Properties.Settings.Default.TestTimeoutSeconds = value; }
        }

        public static bool UseRunnerService
        {
            get
            {
                if (_userSettings)
                {
                    return Properties.Settings.Default.UseRunnerService;
                }
                else
                {
                    return bool.Parse(System.Configuration.ConfigurationManager.AppSettings["UseRunnerService"]);
                }
            }
            set { Properties.Settings.Default.UseRunnerService = value; }
        }

        public static string RunnerServiceUrl
        {
            get
            {
                if (_userSettings)
                {
                    return Properties.Settings.Default.RunnerServiceUrl;
                }
                else
                {
                    return System.Configuration.ConfigurationManager.AppSettings["RunnerServiceUrl"];
                }
            }
            set
            {
                Properties.Settings.Default.RunnerServiceUrl = value;
            }
        }
        public static void Save()
        {
            Properties.Settings.Default.DefaultSettings = false;
            Properties.Settings.Default.Save();
        }
    }
}
