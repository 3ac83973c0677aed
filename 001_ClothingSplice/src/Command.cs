/*
 * Base for undoable actions: Undo reverts one, Redo reapplies it.
 */
using System.Windows.Forms;

namespace ClothingSplice
{
    public abstract class Command
    {
        public abstract void Redo();

        public abstract void Undo();
    }
}
