namespace CalraVia.GUI.CommonComponents.Grids.PropertyGrids
{
    /// <summary>A property's state with the message telling why it is not normal.</summary>
    public class BTPropertyTag
    {
        public BTPropertyTag(PropertyStatusTags prpStatus)
            : this(prpStatus, string.Empty)
        {
        }

        public BTPropertyTag(PropertyStatusTags prpStatus, string message)
        {
            PrpStatus = prpStatus;
            Message = message;
        }

        public PropertyStatusTags PrpStatus { get; private set; }

        public string Message { get; private set; }

        /// <summary>The state's name, as a tag holding the bare state shows.</summary>
        public override string ToString()
        {
            return PrpStatus.ToString();
        }
    }
}
