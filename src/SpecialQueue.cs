/*
 * First-in first-out queue over a linked list that can also remove an item from anywhere. Remove
 * drops the first equal item and returns false if there is none.
 */
using System.Collections.Generic;

public class SpecialQueue<T>
{
    private LinkedList<T> list = new LinkedList<T>();

    public void Enqueue(T t)
    {
        list.AddLast(t);
    }

    public T Dequeue()
    {
        // On an empty queue First is null, so Dequeue and Peek throw NullReferenceException.
        var t = list.First.Value;
        list.RemoveFirst();
        return t;
    }

    public T Peek()
    {
        var t = list.First.Value;
        return t;
    }

    public bool Remove(T t)
    {
        return list.Remove(t);
    }

    public int Count
    {
        get { return list.Count; }
    }
}
