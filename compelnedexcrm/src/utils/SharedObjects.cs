/*
 * Keeps one shared store that is created on first access, holding one object per generic type plus
 * order notes keyed by payment condition and delivery place joined with a pipe. The type slot
 * comes from the generic argument, not the runtime type, so Put<Base>(derived) is not found by
 * Get<Derived>().
 */
using System.Collections.Generic;

namespace com.pelnedex.crm.utils {

    public class SharedObjects {
        static SharedObjects instance = null;
        readonly Dictionary<System.Type, object> objects = new Dictionary<System.Type, object>();
        readonly Dictionary<string, string> observacoesPedido = new Dictionary<string, string>();

        private SharedObjects() { }

        public static SharedObjects Instance {
            get {
                if (instance == null) {
                    instance = new SharedObjects();
                }
                return instance;
            }
        }

        /// <summary>
        /// Add throws if a value for T already exists, whereas Put overwrites it.
        /// </summary>
        public void Add<T>(T value) {
            objects.Add(typeof(T), value);
        }

        public void Put<T>(T value) {
            objects[typeof(T)] = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException when nothing is stored for T; TryGet returns false and
        /// default(T) instead.
        /// </summary>
        public T Get<T>() {
            return (T)objects[typeof(T)];
        }

        public bool TryGet<T>(out T value) {
            object result;
            if (objects.TryGetValue(typeof(T), out result)) {
                value = (T)result;
                return true;
            }
            value = default(T);
            return false;
        }


        /// <summary>
        /// For example "30 dias" and "Loja" give key "30 dias|Loja"; an existing note is replaced.
        /// </summary>
        public void setObservacao(string condPgto, string localEntrega, string obs) {

            if (!containsObservacao(condPgto+"|"+localEntrega)) {
                observacoesPedido.Add(condPgto + "|" + localEntrega, obs);
            }else {
                observacoesPedido[condPgto + "|" + localEntrega] = obs;
            }
        }

        /// <summary>
        /// The key must use that pipe form; a missing key throws.
        /// </summary>
        public string getObservacao(string key) {
            return observacoesPedido[key];
        }

        public bool containsObservacao(string key) {
            return observacoesPedido.ContainsKey(key);
        }

        public void removeAllObservacoes() {
            observacoesPedido.Clear();
        }

    }

}
