/*
 * Keeps a bounded undo history of deep clones: Push stores a clone and returns it, Pop drops the
 * newest and returns a clone of the one now newest, and Rebase resets the history to a single
 * state.
 */
using ElreVel.Model.Utilities;
using System.Collections.Generic;

namespace ElreVel.TorlafenCollections
{
    public class UndoList<TObject>
    {
        IList<TObject> Objects = new List<TObject>();
        int maxDepth = 30;

        public TObject Pop()
        {
            // Callers must check CanUndo first, because a single entry leaves nothing to return
            // once it is removed.
            Objects.RemoveAt(Objects.Count - 1);
            return (Objects[Objects.Count - 1].DeepClone());
        }

        public TObject Push(TObject toAdd)
        {
            // The oldest entry is trimmed only once Count exceeds 30, so at most 31 snapshots are
            // kept.
            if(Objects.Count > maxDepth)
                Objects.RemoveAt(0);
            var toReturn = toAdd.DeepClone();
            Objects.Add(toReturn);
            return toReturn;
        }

        public TObject Rebase(TObject First)
        {
            Objects.Clear();
            return Push(First);
        }

        public int Count => Objects.Count;
        public bool CanUndo => Objects.Count > 1;
    }
}
