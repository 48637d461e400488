/*
 * String constants naming layer-data options: whether to include xref layers and layer properties,
 * a separator, and the properties on, freeze, lock, plot, color, linetype and lineweight; each
 * value equals its own name.
 */
namespace Ralrero
{

    public class LAYERDATA_SETTINGS
    {
        public const string INC_XREF_LAYER = "INC_XREF_LAYER";
        public const string INC_LAYER_PROP = "INC_LAYER_PROP";
        public const string SEPERATOR = "SEPERATOR";
        public const string PROP_ON = "PROP_ON";
        public const string PROP_FREEZE = "PROP_FREEZE";
        public const string PROP_LOCK = "PROP_LOCK";
        public const string PROP_PLOT = "PROP_PLOT";
        public const string PROP_COLOR = "PROP_COLOR";
        public const string PROP_LINETYPE = "PROP_LINETYPE";
        public const string PROP_LINEWEIGHT = "PROP_LINEWEIGHT";

        public LAYERDATA_SETTINGS()
        {
        }
    }
}
