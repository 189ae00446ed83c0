using System.Collections.Generic;
using com.pelnedex.crm.domain.controlesanitario;

namespace com.pelnedex.crm.contracts.controlesanitario
{
    /// <summary>
    /// Repository contract for the products attached to a herd health control record.
    /// </summary>
    public interface IItemContSanRebanhoRepository
    {
        bool Salvar(ItemContSanRebanho ItemContSanRebanho);

        bool Excluir(long ID);

        ItemContSanRebanho GetPorID(long IDItemContSanRebanho);

        List<ItemContSanRebanho> GetPorIDControleSanitarioRebanho(long IDControleSanitarioRebanho);
    }
}
