/*
 * Keeps a committed list that all reads use, while Add, Remove and RemoveAll only record changes
 * in side lists. Synchronize applies the recorded changes, removals first and then additions.
 * Iterating, Count, Find and ForEach therefore see a stable list, even while changes are queued
 * during a loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class AsyncList<T> : IEnumerable<T>
{
    List<T> _pendings = new List<T>();
    List<T> _elements = new List<T>();
    List<T> _disposables = new List<T>();

    public void Add(T obj)
    {
        _pendings.Add(obj);
    }

    public void Remove(T obj)
    {
        // Cancels one pending add and, separately, queues a committed copy for removal, so an
        // object in both lists is handled in both.
        if (_pendings.Contains(obj))
        {
            _pendings.Remove(obj);
        }

        if (_elements.Contains(obj))
        {
            if (!_disposables.Contains(obj))
            {
                _disposables.Add(obj);
            }
        }
    }

    public void RemoveAll(Predicate<T> match)
    {
        _pendings.RemoveAll(match);
        // Only committed elements not already queued are tested, so no element is queued twice.
        _disposables.AddRange(_elements.FindAll(delegate (T item)
        {
            return !_disposables.Contains(item) && match(item);
        }
        ));
    }

    public void Clear()
    {
        _pendings.Clear();
        _elements.Clear();
        _disposables.Clear();
    }

    public void ForEach(Action<T> action)
    {
        _elements.ForEach(action);
    }

    public T Find(Predicate<T> match)
    {
        return _elements.Find(match);
    }

    public List<T> FindAll(Predicate<T> match)
    {
        return _elements.FindAll(match);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)_elements).GetEnumerator();
    }

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>)_elements).GetEnumerator();
    }

    public int Count
    {
        get { return _elements.Count; }
    }

    /// <summary>
    /// Removals run before additions, so Remove(a) then Add(a) on committed [a] ends as [a]. With
    /// committed [a], Add(b) then Remove(a) leaves Count at 1 until this call produces [b].
    /// </summary>
    public void Synchronize()
    {
        // 삭제 예정인 것들을 제거하고
        foreach (T obj in _disposables)
        {
            // List.Remove drops only the first equal occurrence.
            _elements.Remove(obj);
        }
        _disposables.Clear();

        // 새롭게 추가된 것을 정식 리스트에 등록한다.
        foreach (T obj in _pendings)
        {
            _elements.Add(obj);
        }
        _pendings.Clear();
    }
}
