/*
 * Declares the delegate signature for handlers of child events that carry Block_Child_EventArgs.
 */
namespace Ralrero {
    public delegate void Block_Child_EventHandler(object sender, Block_Child_EventArgs e);
}
