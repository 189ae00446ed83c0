/*
 * Extends IRepository for DadosProdutor, and every extra member takes a single idParceiro. Of
 * these, one returns a bool and one returns a string. Two return DadosHistorico lists and two
 * return DadosProdutor lists.
 */
using com.pelnedex.crm.domain.dadoshistorico;
using com.pelnedex.crm.domain.dadosprodutor;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.consultaprodutor
{
    /// <summary>
    /// Contrato com o banco para a entidade consulta produtor
    /// </summary>
    public interface IConsultaProdutorRepository : IRepository<DadosProdutor>
    {
        bool findPropriedadesBloqueadas(long idParceiro);
        string findObservacaoParceiro(long idParceiro);
        List<DadosHistorico> findHistoricoProducaoEntregue(long idParceiro);
        List<DadosHistorico> findHistoricoInsumosAdquiridos(long idParceiro);
        List<DadosProdutor> findPlanosInsumo(long idParceiro);
        List<DadosProdutor> findPlanosPlantio(long idParceiro);
    }
}
