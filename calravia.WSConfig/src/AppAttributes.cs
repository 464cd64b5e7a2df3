using System;
using System.Windows.Forms;

namespace calravia.WSConfig
{
    class AppAttributes
    {
        static AppAttributes()
        {            
            // Static field initializers run before this body, so the null in the _ver declaration
            // is replaced here. ProductVersion is the fallback until SetApplicationVersion
            // overwrites it.
            _ver = new Version(Application.ProductVersion);
        }

        private static Version _ver = null;
        #region Accessors
        /// <summary>
        /// nome della libreria contenente solo le risorse (file bin della gui)
        /// </summary>
        private static string _appResourcesDllName = "appResources.dll";
        public static string AppResourcesDllName
        {
            get { return _appResourcesDllName; }
        }

        /// <summary>
        /// nome della libreria contenente solo i parametri (file xml delle periferiche)
        /// </summary>
         private static string _appParamsDllName = "appParams.dll";
        public static string AppParamsDllName
        {
            get { return _appParamsDllName; }
        }

        /// <summary>
        /// nome dell'xml "in chiaro" corrispondente alla libreria contenente solo i parametri; recupero commesse ed download file di configurazione
        /// </summary>
        private static string _appParamsXmlName = "appParams.xml";
        public static string AppParamsXmlName
        {
            get { return _appParamsXmlName; }
        }

        /// <summary>
        /// nome dell'xml opzionale (incluso nell'appParams.xml) per la conversione espressioni
        /// </summary>
        private static string _convXmlName = "conversion.xml";
        public static string ConvXmlName
        {
            get { return _convXmlName; }
        }        

        /// <summary>
        /// app.ini
        /// </summary>
        private static string _iniFileName = "app.ini";
        public static string IniFileName
        {
            get { return _iniFileName; }  
        }

        /// <summary>
        /// CalraVia
        /// </summary>
        private static string _brand = "CalraVia";
        public static string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }

        /// <summary>
        /// www.calravia.com
        /// </summary>
        private static string _link = "www.calravia.com";
        public static string Link
        {
            get { return _link; }
            set { _link = value; }
        }
                        
        /// <summary>
        /// WSConfig
        /// </summary>
        private static string _softwareFriendlyName = "WSConfig";
        public static string SoftwareFriendlyName
        {
            get { return _softwareFriendlyName; }
            // Setting the name rebuilds SoftwareNameWithVersion from whatever _ver holds at that
            // moment.
            set { _softwareFriendlyName = value; RecalculateSwNameAndVersion(); }
        }

        /// <summary>
        /// Stays empty until SoftwareFriendlyName is set or SetApplicationVersion runs; the static
        /// constructor does not fill it.
        /// </summary>
        private static string _softwareNameWithVersion = "";
        #endregion
                
        private static void RecalculateSwNameAndVersion()
        {
            // Major and minor are padded to two digits and build is left out: name "WSConfig" with
            // version 3.7.120 gives "WSConfig_0307". Values above 99 are not cut, so 100.2 gives
            // "WSConfig_10002".
            _softwareNameWithVersion = string.Format("{0}_{1}{2}", _softwareFriendlyName, _ver.Major.ToString().PadLeft(2, '0'),
                                          _ver.Minor.ToString().PadLeft(2, '0'));
        }

        public static string SoftwareNameWithVersion
        {
            get { return _softwareNameWithVersion; }
        }

        /// <summary>
        /// viene chiamato solo dalla splashScreen dopo aver preso il valore di 'v' e 'r'
        /// </summary>
        public static void SetApplicationVersion(string V, string R, string B)
        {
            // int.Parse throws on null or non-numeric text, and Version rejects negative parts; in
            // either case _ver keeps its previous value.
            _ver = new Version(int.Parse(V), int.Parse(R), int.Parse(B));
            AppAttributes.RecalculateSwNameAndVersion();
        }

        public static Version GetApplicationVersion()
        {
            return _ver;
        }        

        public static string GetApplicationVersionToStr()
        {
            // Unpadded, unlike the name: 3.7.120 gives "3.7.120".
            return string.Format("{0}.{1}.{2}", _ver.Major, _ver.Minor, _ver.Build);
        }

        #region TextID

        /// <summary>
        /// Set by the /TEXTID switch before the splash form is created.
        /// </summary>
        internal static bool TextID = false;

        #endregion
    }    
}
