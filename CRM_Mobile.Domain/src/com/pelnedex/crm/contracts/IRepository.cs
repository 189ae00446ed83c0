/*
 * Generic contract for class entities: save and delete by long ID, both reporting a bool, plus a
 * full list and a fetch by ID.
 */
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts
{
    public interface IRepository<T> where T:class
    {
        bool Salvar(T entity);

        bool Excluir(long ID);

        List<T> Select();

        T GetPorID(long ID);

    }
}
