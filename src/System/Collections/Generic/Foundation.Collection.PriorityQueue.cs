/*
 * Supplies an indexed binary min-heap and a pair type that compares by value. The heap keeps its
 * elements in an array sized at construction, and Place keeps each element's PQIndex equal to its
 * slot. DeleteMin sets the removed element's PQIndex to -1. When an element's key changes while it
 * is queued, Update must be called so the heap order holds.
 */
namespace System.Collections.Generic
{
    /// <summary>
    /// Binary min-heap ordered by CompareTo. Each element's PQIndex is kept at its place in the
    /// heap, so that Update can move an element whose key has changed.
    /// </summary>
    public class PriorityQueue
    {
        private PriorityQueueElement[] heap;
        /// <summary>
        /// Slots 0 to count - 1 hold the heap; DeleteMin clears the freed slot.
        /// </summary>
        private int count = 0;

        public PriorityQueue(int capacity)
        {
            // The array never grows, so the capacity must cover the most elements held at once.
            heap = new PriorityQueueElement[capacity];
        }
        public bool IsEmpty()
        {
            return count == 0;
        }
        public void Insert(PriorityQueueElement element)
        {
            Place(element, count++);
            SiftUp(element.PQIndex);
        }
        public PriorityQueueElement DeleteMin()
        {
            PriorityQueueElement min = heap[0];
            // The last element moves into the root and sifts down. With one element, it is placed
            // at 0, then that slot is cleared and no sift runs.
            Place(heap[--count], 0);
            heap[count] = null;
            if (count > 0)
                SiftDown(0);
            min.PQIndex = -1;
            return min;
        }
        public void Update(PriorityQueueElement element)
        {
            // A changed key moves the element in one direction only; the other sift stops at once.
            SiftUp(element.PQIndex);
            SiftDown(element.PQIndex);
        }
        private void Place(PriorityQueueElement element, int index)
        {
            heap[index] = element;
            element.PQIndex = index;
        }
        private void SiftUp(int index)
        {
            PriorityQueueElement element = heap[index];
            // The parent of slot i is (i - 1) / 2 and its children are 2i + 1 and 2i + 2; for
            // example, slot 5 has parent 2.
            while (index > 0 && element.CompareTo(heap[(index - 1) / 2]) < 0)
            {
                // Larger parents shift down into the hole, and the element is placed once where
                // the climb stops.
                Place(heap[(index - 1) / 2], index);
                index = (index - 1) / 2;
            }
            Place(element, index);
        }
        private void SiftDown(int index)
        {
            PriorityQueueElement element = heap[index];
            while (index * 2 + 1 < count)
            {
                int child = index * 2 + 1;
                // The smaller child is taken, and a tie keeps the left one.
                if (child + 1 < count && heap[child + 1].CompareTo(heap[child]) < 0)
                    child++;
                // Stopping on equal keys saves moves and still keeps the heap order.
                if (heap[child].CompareTo(element) >= 0)
                    break;
                Place(heap[child], index);
                index = child;
            }
            Place(element, index);
        }
    }

    /// <summary>
    /// Two values, equal to another pair (and hashing alike) when both parts are equal.
    /// </summary>
    public class Pair<T1, T2>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }

        public Pair(T1 item1, T2 item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }
        public override bool Equals(object obj)
        {
            Pair<T1, T2> p = obj as Pair<T1, T2>;
            return p != null && EqualityComparer<T1>.Default.Equals(Item1, p.Item1) && EqualityComparer<T2>.Default.Equals(Item2, p.Item2);
        }
        public override int GetHashCode()
        {
            // The part hashes are combined with a factor of 31, so swapped parts usually hash
            // differently.
            return EqualityComparer<T1>.Default.GetHashCode(Item1) * 31 + EqualityComparer<T2>.Default.GetHashCode(Item2);
        }
    }
}
