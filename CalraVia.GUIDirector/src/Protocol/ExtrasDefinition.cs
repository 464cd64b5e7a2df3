using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CalraVia.Protocol.ProtocolManager.Common.Model;

namespace CalraVia.GUIDirector.Protocol
{
    /// <summary>A device folder that extras go to (Dir).</summary>
    internal class ExtraItemDefinition
    {
        internal string Dir { get; set; }
    }

    /// <summary>
    /// A device folder an operation converts: by the DB converter or XML to XML, with the rules
    /// files of ConversionList.
    /// </summary>
    internal class ExtraItemDefinitionForProtocolOperation : ExtraItemDefinition
    {
        internal bool DbConversion { get; set; }
        internal List<string> ConversionList { get; set; }
    }

    /// <summary>A message shown to the user around an operation.</summary>
    internal class UserMessage
    {
    }

    /// <summary>
    /// The extras of a device type (the &lt;extras&gt; element of DeviceAttributes): the folders of
    /// its project, what each operation converts and the resources it sends first, and the rules
    /// of the folders that each operation moves.
    /// </summary>
    internal class ExtrasDefinition
    {
        private readonly List<ProtocolOperationDefinition> _operations = new List<ProtocolOperationDefinition>();
        private readonly List<KeyValuePair<string, ExtraFileRule>> _rules = new List<KeyValuePair<string, ExtraFileRule>>();

        internal ExtrasDefinition(XmlElement extras)
        {
            ProjectDefinition = new ProjectFileDefinition
            {
                ProjectXmlDir = extras.GetAttribute("projectXmlDir"),
                ExtraDefinitions = extras.SelectNodes("extra").Cast<XmlElement>().Select(e => new ExtraItemDefinition { Dir = e.GetAttribute("dir") }).ToList()
            };
            foreach (XmlElement operation in extras.SelectNodes("operation"))
            {
                _operations.Add(new ProtocolOperationDefinition
                {
                    OperationType = (OperationType)Enum.Parse(typeof(OperationType), operation.GetAttribute("type")),
                    SetResources = AppAttributes.NullIfEmpty(operation.GetAttribute("setResources")),
                    ExtraDefinitions = operation.SelectNodes("extra").Cast<XmlElement>().Select(e => (ExtraItemDefinition)new ExtraItemDefinitionForProtocolOperation
                    {
                        Dir = e.GetAttribute("dir"),
                        DbConversion = e.GetAttribute("dbConversion") == "true",
                        ConversionList = e.SelectNodes("conversion").Cast<XmlNode>().Select(c => c.InnerText).ToList()
                    }).ToList()
                });
            }
            foreach (XmlElement rule in extras.SelectNodes("rule"))
            {
                ExtraFileRule fileRule = new ExtraFileRule(rule.GetAttribute("dir"),
                    (RxActionVal)Enum.Parse(typeof(RxActionVal), rule.GetAttribute("rx")),
                    (TxActionVal)Enum.Parse(typeof(TxActionVal), rule.GetAttribute("tx")),
                    rule.GetAttribute("confDependent") == "true");
                foreach (string operation in rule.GetAttribute("operations").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    _rules.Add(new KeyValuePair<string, ExtraFileRule>(operation, fileRule));
                }
            }
        }

        internal ProjectFileDefinition ProjectDefinition { get; private set; }

        /// <summary>Whether the operation first sends the resources file (from the static resources folder).</summary>
        internal bool IsSetResourcesMethodNeeded(OperationType operationType, out string fileName)
        {
            ProtocolOperationDefinition operation = _operations.FirstOrDefault(o => o.OperationType == operationType);
            fileName = operation == null ? null : operation.SetResources;
            return fileName != null;
        }

        internal List<ExtraItemDefinitionForProtocolOperation> GetExtraItemDefinitionByType(OperationType operationType)
        {
            return _operations.Where(o => o.OperationType == operationType).SelectMany(o => o.ExtraDefinitions).Cast<ExtraItemDefinitionForProtocolOperation>().ToList();
        }

        internal List<ExtraFileRule> GetRulesForUpload()
        {
            return GetRules(OperationType.Upload);
        }

        internal List<ExtraFileRule> GetRulesForDownload()
        {
            return GetRules(OperationType.Download);
        }

        internal List<ExtraFileRule> GetRulesForFwUpdate()
        {
            return GetRules(OperationType.UpdateFirmware);
        }

        private List<ExtraFileRule> GetRules(OperationType operationType)
        {
            return _rules.Where(rule => rule.Key == operationType.ToString()).Select(rule => rule.Value).ToList();
        }
    }
}
