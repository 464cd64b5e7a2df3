/*
 * Holds the add-item event, the dynamic node and the entity id of one added item.
 */
using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex.Parser
{
    class OnItemAddEventArg
    {
        internal NodeEvent NodeEvent { get; set; }

        internal DynamicNode TheNode { get; set; }

        internal string EntityId { get; set; }
    }
}
