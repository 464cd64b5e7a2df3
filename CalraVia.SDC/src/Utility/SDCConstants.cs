/*
 * Holds the attribute and element names used when reading SDC definitions from XML, and the names
 * of custom parameters passed to components.
 */
namespace CalraVia.SDC.Utility
{
    class SDCConstants
    {
        internal const string SDC_XML_STEP_NAME = "name";
        internal const string SDC_XML_TYPE = "type";
        internal const string SDC_XML_ID = "id";
        internal const string SDC_XML_XMLFILENAME = "xmlfilename";
        internal const string SDC_XML_COLUMN = "column";
        /// <summary>
        /// SDCUtility.GetWidthAndType parses width values stored under this name and accepts only a
        /// "px" or "%" suffix.
        /// </summary>
        internal const string SDC_XML_WIDTH = "width";
        internal const string SDC_XML_MINSIZE = "minSize";
        internal const string SDC_XML_STARTWIDTH = "startWidth";
        internal const string SDC_XML_STEP = "step";
        internal const string SDC_XML_COMPONENT = "component";

        #region Custom SDCParameters

        /// <summary>
        /// These custom parameter names are used as string keys, and string keys are compared as
        /// exact text, so spelling and case must stay as they are.
        /// </summary>
        internal const string sdcComponentCustomPropertyTmpMhzPath = "TmpMhzPath";
        internal const string sdcComponentCustomPropertyMhzPath = "MhzPath";
        internal const string sdcComponentCustomPropertyTmpPath = "TmpFolder";
        internal const string sdcComponentCustomPropertySkinRepoPath = "SkinRepoFolder";
        internal const string sdcComponentCustomPropertySkinContentPath = "SkinContentFolder";
        internal const string sdcComponentCustomPropertyDebugMode = "DebugMode";
        internal const string sdcComponentCustomPropertyDocumentFolder = "MyDocumentFolder";
        internal const string sdcComponentCustomPropertyBrand = "Brand";

        #endregion Custom SDCParameters
    }
}
