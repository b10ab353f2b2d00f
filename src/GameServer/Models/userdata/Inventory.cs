using System;
using System.Collections.Generic;

namespace GameServer.Models.userdata {
    /// <summary>
    /// A list of owned elements with the capacity the server grants. add does not check the
    /// capacity: the server decides what the user may hold.
    /// </summary>
    [System.Serializable]
    public class Inventory<T> {
        public List<T> elements;
        public int capacity;

        public void add(T element) {
            elements.Add(element);
        }

        public T find(Predicate<T> match) {
            return elements.Find(match);
        }

        public bool exists(Predicate<T> match) {
            return elements.Exists(match);
        }

        public T get_at(int index) {
            return elements[index];
        }

        public int get_count() {
            return elements.Count;
        }
    }
}
