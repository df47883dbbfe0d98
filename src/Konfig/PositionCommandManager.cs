/*
 * Keeps two last-in-first-out stacks of document line items for undo and redo. Undo pops the top
 * undo entry, pushes it onto the redo stack and returns it, and Redo does the reverse. The
 * WithoutReDo and WithoutUnDo variants pop without moving the entry. The same Position reference
 * moves between stacks, and an empty stack yields null.
 */
using System.Collections.Generic;
using SelteFen.DAL;

namespace SelteFen.Konfig
{
    public class PositionCommandManager
    {
        Stack<Position> _UnDoStack = new Stack<Position>();
        Stack<Position> _ReDoStack = new Stack<Position>();

        public bool CanUnDo { get { return _UnDoStack.Count > 0; } }
        public bool CanReDo { get { return _ReDoStack.Count > 0; } }

        public void QueueUnDo(Position pos)
        {
            // Queuing an undo entry leaves the redo stack as it is; only Clear empties both.
            _UnDoStack.Push(pos);
        }
        public void QueueReDo(Position pos)
        {
            _ReDoStack.Push(pos);
        }
        public void Clear()
        {
            _UnDoStack.Clear();
            _ReDoStack.Clear();
        }

        public Position Redo()
        {
            if (CanReDo == false)
                return null;
            Position bmk = _ReDoStack.Pop();
            _UnDoStack.Push(bmk);
            return bmk;
        }
        /// <summary>
        /// The popped entry is dropped rather than moved, so it can no longer be undone through
        /// this manager.
        /// </summary>
        public Position ReDoWithoutUnDo()
        {
            if (CanReDo == false)
                return null;
            Position bmk = _ReDoStack.Pop();
            return bmk;
        }
        public Position Undo()
        {
            if (CanUnDo == false)
                return null;
            Position bmk = _UnDoStack.Pop();
            _ReDoStack.Push(bmk);
            return bmk;
        }
        /// <summary>
        /// The popped entry is dropped rather than moved, so it can no longer be redone through
        /// this manager.
        /// </summary>
        public Position UndoWithoutReDo()
        {
            if (CanUnDo == false)
                return null;
            Position bmk = _UnDoStack.Pop();
            return bmk;
        }
    }

}
