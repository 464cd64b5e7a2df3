/*
 * Rechecks the validity of every node in the tree, colors each node by its status and collects the
 * statuses into a NodeListStatus, which is published through PrjValidityRecalculated.
 * StartProgress, ReportProgress and StopProgress frame the pass.
 */
using System;

using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.Project;

namespace calravia.WSConfig.Configurator.Managers
{
	internal class ProjectValidationManager
	{
		internal event PrjValidityRecalculatedEventHandler PrjValidityRecalculated;
		/// <summary>
		/// These three events are invoked without null checks, so they need subscribers before
		/// RecalculatePrjValidity runs.
		/// </summary>
		internal event StartProgressEventHandler StartProgress;
		internal event StopProgressEventHandler StopProgress;
		internal event ReportProgressEventHandler ReportProgress;

		private static readonly object _lockObj = new object();
		private static ProjectValidationManager _instance;

		internal static ProjectValidationManager GetInstance()
		{
			lock (_lockObj)
			{
				if (_instance == null)
				{
					_instance = new ProjectValidationManager();
				}

				return _instance;
			}
		}

		internal static void ReleaseInstance()
		{
			_instance = null;
		}

		/// <summary>
		/// A node gets the full check if it is currentNode, if it has dependent nodes or if
		/// doAllChecks is set; all others get UpdateOnly. Only currentNode is redrawn, and only
		/// when redrawRequired is set. Errors go to ExceptionManager, and PrjValidityRecalculated
		/// is then not raised.
		/// </summary>
		internal void RecalculatePrjValidity(BTTreeNode currentNode, bool redrawRequired, bool doAllChecks)
		{
			try
			{
				StartProgress(AppHelper.TreeManager.NodeNumber);

				BTTreeNode node;

				NodeListStatus nodeListStatus = new NodeListStatus();

				//controlla nodi tutti i nodi
				for (int i = 0; i <= AppHelper.TreeManager.NodeNumber - 1; i++)
				{

					node = AppHelper.TreeManager.NodeCollection[i];

					// Progress counts from one: with 5 nodes, StartProgress(5) is followed by
					// reports 1 through 5.
					ReportProgress(i + 1);

					ValidityCheckModes validityMode;

					if (node == currentNode || doAllChecks || node.DepNodes.Count > 0)	//se sn il nodo in oggetto o dipendente allora calcolo sempre
					{
						validityMode = ValidityCheckModes.All;
					}
					else
					{
						validityMode = ValidityCheckModes.UpdateOnly;
					}
					NodeStatus nodeStatus;
					node.CheckValidity(validityMode, out nodeStatus);

					if (node == currentNode)
					{
						if (redrawRequired)
						{
							node.DrawNode();
						}
					}

					AppHelper.TreeManager.SetTreeNodeColor(node, nodeStatus);

					nodeListStatus.AddNodeStatus(nodeStatus);

				}

				if (PrjValidityRecalculated != null)
				{
					PrjValidityRecalculated(nodeListStatus);
				}
			}
			catch (Exception realEx)
			{
				ExceptionManager.Manage(realEx, "[ProjectValidityManager][RecalculatePrjValidity]");
			}
			finally
			{
				StopProgress();
			}

		}
	}
}
