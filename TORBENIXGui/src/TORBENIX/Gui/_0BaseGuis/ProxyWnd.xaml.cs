/*
 * Edits the proxy settings kept in an XML file, then restarts the program. The constructor reads
 * the file, if present, into the checkbox and the host and port fields. Without a file, or when
 * reading fails, it falls back to an unchecked box and port 8080. It shows the alternate option
 * only when the default web proxy carries credentials. Ticking the box reloads host and port from
 * the file. Accepting writes a new file or updates the existing one, then starts a new process and
 * exits this one.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.AppLogic._1ApplicationFramework;
using TORBENIX.AppLogic._0Basics._4Various;

namespace TORBENIX.Gui._0BaseGuis
{
    public partial class ProxyWnd : Window
    {
        #region ProxyWnd: Vars

        /// <summary>
        /// False until the constructor's last line; CB_useProxy_Click returns at once while it is
        /// false.
        /// </summary>
        private bool _sourceLoaded = false;

        #endregion

        #region ProxyWnd:

        #region init

        public ProxyWnd()
        {
            this.InitializeComponent();

            #region read proxy setting
            // Here the path is built from folder, name and extension, while the click handlers use
            // TorleraProxyConfigPathAndFileName.
            if (File.Exists(TMStorage.TorleraProxyConfigPath + "/" + TMStorage.TorleraProxyFileName + "." + TMStorage.TorleraProxyFileExt) == false)
            {
                this.CB_useProxy.IsChecked = false;
                this.SP_useProxy.Visibility = Visibility.Collapsed;
                // 8080 is the preset port whenever no stored setting is loaded.
                this.ED_Port.Text = "8080";
                _sourceLoaded = true;
            }
            else
            try
            {
                // The try is the whole else branch. Only ArgumentNullException and
                // ApplicationException fall back to the defaults. A null result skips the block
                // and leaves the controls unchanged.
                ProxyConfiguration proxyConfiguration = XmlDeserializer.XmlContentToObject(
                    typeof(ProxyConfiguration),
                    Service.RetrieveFileContentByFileName(
                        TMStorage.TorleraProxyConfigPath + "/" + TMStorage.TorleraProxyFileName + "." + TMStorage.TorleraProxyFileExt
                        )
                    ) as ProxyConfiguration;
                if (proxyConfiguration != null)
                {
                    // Only the exact string "1" counts as active, and host and port are loaded
                    // only then.
                    this.CB_useProxy.IsChecked = proxyConfiguration.isActivated == "1";
                    this.SP_useProxy.Visibility = proxyConfiguration.isActivated == "1" ? Visibility.Visible : Visibility.Collapsed;
                    if (proxyConfiguration.isActivated == "1")
                    {
                        // text...
                        this.ED_Host.Text = proxyConfiguration.proxyEntryPointDomain;
                        this.ED_Port.Text = proxyConfiguration.proxyDestPort;
                    }
                }
            }
            catch (ArgumentNullException exArgNull)
            {
                tlr.Log(exArgNull.ToString() + "\r\n" + exArgNull.StackTrace, 5);
                this.CB_useProxy.IsChecked = false;
                this.SP_useProxy.Visibility = Visibility.Collapsed;
                ED_Port.Text = "8080";
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                this.CB_useProxy.IsChecked = false;
                this.SP_useProxy.Visibility = Visibility.Collapsed;
                ED_Port.Text = "8080";
            }
            #endregion

            #region read alternate setting
            bool proxyAvailable = false;
            // The alternate option needs a default proxy that carries credentials; otherwise both
            // of its controls are collapsed.
            if (System.Net.HttpWebRequest.DefaultWebProxy != null)
            {
                if (System.Net.HttpWebRequest.DefaultWebProxy.Credentials != null)
                {
                    proxyAvailable = true;                                        
                }
            }

            if (proxyAvailable == false)
            {
                this.CB_alt.Visibility = Visibility.Collapsed;
                this.TB_alt.Visibility = Visibility.Collapsed;
            }
            #endregion

            _sourceLoaded = true;
        }
        #endregion

        private void CB_useProxy_Click(object sender, RoutedEventArgs e)
        {
            if (this._sourceLoaded == false)
            {
                return;
            }

            // With no file, the empty configuration is used. A file that reads as null gives the
            // preset port "8080" instead.
            ProxyConfiguration proxyConfiguration =  new ProxyConfiguration("", "");
            XmlAccess xmlAccess = new XmlAccess(TMStorage.TorleraProxyId);
            if (File.Exists(TMStorage.TorleraProxyConfigPathAndFileName) == true)
            {
                proxyConfiguration = (ProxyConfiguration) xmlAccess.GetData(
                    typeof(ProxyConfiguration),
                    System.Windows.Application.Current.MainWindow, false);
                if (proxyConfiguration == null)
                {
                    proxyConfiguration = new ProxyConfiguration("", "8080");
                }
            }

            // Each branch writes "1" or "0" into the in-memory configuration and compares it with
            // "1". IsChecked therefore keeps the value the click gave it, and nothing is saved
            // here.
            this.CB_useProxy.IsChecked = CB_useProxy.IsChecked == true ? (proxyConfiguration.isActivated = "1") == "1" : (proxyConfiguration.isActivated = "0") == "1";
            if (this.CB_useProxy.IsChecked == true)
            {
                this.SP_useProxy.Visibility = Visibility.Visible;

                // text...
                this.ED_Host.Text = proxyConfiguration.proxyEntryPointDomain;
                this.ED_Port.Text = proxyConfiguration.proxyDestPort;
            }
            else
            {
                this.SP_useProxy.Visibility = Visibility.Collapsed;
            }
            
            return;
        }

        private void proxyReadProxyFromNet_Click(object sender, RoutedEventArgs e)
        {
            ED_Host.Text = Service.ReadSystemProxy();
            return;
        }

        /// <summary>
        /// Handles the Click event of the BTN_accept_prx control.
        /// OK Button clicked: -> Proxy Overwrite config ..
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        /// BTN ok
        private void BTN_accept_prx_Click(object sender, RoutedEventArgs e)
        {
            String modificationResultVal = "";
            // When the sub-process flag is set, the update branch writes to a path derived by
            // Def_IniPathBeside instead of the main file.
            bool replaceInSubProcesses = BoolText.TrueIgnCase(TMStorage.appArgReplaceInSubProcesses);
            String savePath = replaceInSubProcesses == false ? TMStorage.TorleraProxyConfigPathAndFileName : TORBENIX.AppLogic._0Basics._3Collections.VariousCollections.Def_IniPathBeside(TMStorage.TorleraProxyConfigPathAndFileName);

            try
            {
                // A new file is always written to TorleraProxyConfigPathAndFileName; only the
                // update branch uses savePath.
                if (File.Exists(TMStorage.TorleraProxyConfigPathAndFileName) == false)
                {
                    // create new configuration file
                    String xmlContent = "";
                    // Three element names are declared, then filled in the same order:
                    // isActivated, host, port. An unchecked box stores "0" and two empty strings.
                    xmlContent = TORBENIX.AppLogic._0Basics._3Collections.VariousCollections.Def_BuildSimpleXmlFile(TMStorage.TorleraProxyId, "isActivated", "proxyEntryPointDomain", "proxyDestPort");
                    String[] xmlFileValues = new string[3];
                    if (CB_useProxy.IsChecked == true)
                    {
                        xmlFileValues[0] = "1";
                        xmlFileValues[1] = this.ED_Host.Text.Trim();
                        xmlFileValues[2] = this.ED_Port.Text.Trim();
                    }
                    else
                    {
                        xmlFileValues[0] = "0";
                        xmlFileValues[1] = "";
                        xmlFileValues[2] = "";
                    }
                    xmlContent = TORBENIX.AppLogic._0Basics._3Collections.VariousCollections.Def_FillSimpleXmlFile(xmlContent, xmlFileValues);
                    Service.OverwriteFileContent(TMStorage.TorleraProxyConfigPathAndFileName, xmlContent);

                    tlr.Log("modified " + TMStorage.TorleraProxyFileName + ".ini to store user request intentions", 1000);
                }
                else
                {
                    // modify configuration file
                    ProxyConfiguration proxyConfiguration = (ProxyConfiguration)
                        XmlDeserializer.XmlContentToObject(
                            typeof(ProxyConfiguration),
                            Service.RetrieveFileContentByFileName(TMStorage.TorleraProxyConfigPathAndFileName)
                            );

                    // Host and port are trimmed, and unchecking clears both.
                    if (CB_useProxy.IsChecked == true)
                    {
                        proxyConfiguration.isActivated = "1";
                        proxyConfiguration.proxyEntryPointDomain = this.ED_Host.Text.Trim();
                        proxyConfiguration.proxyDestPort = this.ED_Port.Text.Trim();
                    }
                    else
                    {
                        proxyConfiguration.isActivated = "0";
                        proxyConfiguration.proxyEntryPointDomain = "";
                        proxyConfiguration.proxyDestPort = "";
                    }
                    // A non-zero status does not throw. It is kept in modificationResultVal and
                    // shown after the try.
                    uint overwriteStatus = Service.OverwriteObjectInFileByFileName(savePath, proxyConfiguration);
                    if (overwriteStatus != 0)
                    {
                        modificationResultVal = "Object watching instrumentation. Timeout/API - dError " + overwriteStatus.ToString();
                        tlr.Log("Object watching instrumentation. Timeout/API - dError " + overwriteStatus.ToString(), 3);
                    }

                    tlr.Log("modified " + TMStorage.TorleraProxyFileName + ".ini to store user request intentions", 1000);
                }
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                // OK retries by calling this handler again with the same arguments; any other
                // answer closes the window. Either way the return below skips the restart.
                if (DisplayHelper.SuperMessageBox(
                        DisplayHelper.TorbenixMessageIcon.Question,
                        "err_noSave" + "\r\n" + "ex_apException" + "\r\n" + "err_retry",

                        DisplayHelper.TorbenixMessageButton.RETRYCANCEL

                        ) == MessageBoxResult.OK)
                {
                    BTN_accept_prx_Click(sender, e);
                }
                else
                {
                    this.Close();
                }
                return;
            }

            if (modificationResultVal.Length > 0)
            {
                // The log entry is written only if the box returns something other than OK.
                if (DisplayHelper.SuperMessageBox(
                        DisplayHelper.TorbenixMessageIcon.Exclamation,
                        "Operation Result:" + "\r\n" +
                        modificationResultVal,
                        DisplayHelper.TorbenixMessageButton.OK
                        ) != MessageBoxResult.OK)
                {
                    tlr.Log(modificationResultVal, 3);
                }
            }

            // Every path that reaches here restarts the program. A new process is started from the
            // resource assembly location with no arguments, and this one then exits with code 0.
            Service.StartNewProcess(System.Windows.Application.ResourceAssembly.Location, "");
            Environment.Exit(0);
            return;
        }

        /// <summary>
        /// Handles the Click event of the BTN_cancel control.
        /// Cancel Button clicked -> Just close the window
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        /// BTN cancel
        private void BTN_cancel_prx_Click(object sender, RoutedEventArgs e)
        {
            // Closing discards all edits, since nothing is written until accept.
            this.Close();
            return;
        }
        #endregion
    }
}
