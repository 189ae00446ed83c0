/*
 * Declares an upsert for TecnicoDoProdutor that returns a bool, and an existence check on the pair
 * of agronomist id and local id.
 */
using com.pelnedex.crm.domain.tecnicodoprodutor;

namespace com.pelnedex.crm.contracts.tecnicodoprodutor
{
    public interface ITecnicoDoProdutorRepository
    {
        bool InsertOrUpdateTecnicoDoProdutor(TecnicoDoProdutor tecnicoDoProdutor);
        bool Existe(long idTecnicoAgronomo, long idLocal);
    }
}
