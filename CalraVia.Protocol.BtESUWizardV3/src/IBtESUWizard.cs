/*
 * Defines a single-method interface, with a fixed GUID for COM interop identification.
 */
using System;
using System.Runtime.InteropServices;

namespace CalraVia.Protocol.BtESUWizardV3
{
	[Guid("832123AE-4BF5-4c65-BF6D-FFF0FC0E888B")]
	public interface IBtESUWizard
	{
		void RunEmbedded(string formCaption,string xmlCfgFilePath);		
	}
}
