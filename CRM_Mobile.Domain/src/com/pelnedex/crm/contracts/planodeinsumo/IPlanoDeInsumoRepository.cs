using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.planodeinsumo;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao;
using com.pelnedex.crm.domain.pacote;
using Domain = com.pelnedex.crm.domain;

namespace com.pelnedex.crm.contracts.planodeinsumo
{
    /// <summary>
    /// Contract for reading and writing input plans (planos de insumo) together with their planned
    /// inputs, packages and originations. Implementations decide how the optional flags and
    /// nullable ids are interpreted; callers should rely only on the signatures declared here.
    /// </summary>
    public interface IPlanoDeInsumoRepository : IRepository<Domain.planodeinsumo.PlanoDeInsumo>
    {
        /// <returns>
        /// Retorna uma lista de planos de insumo do parceiro.
        /// </returns>
        /// <param name='idAtendimento'>
        /// O atendimento
        /// </param>
        /// <param name='idParceiro'>
        /// O parceiro
        /// </param>
        List<PlanoDeInsumo> findPlanoDeInsumoDoParceiro(long idAtendimento, long idParceiro, bool paramDescLocal = false);

        #region CRUD - Plano de safra

        /// <returns>
        /// Retorna o plano de insumo.
        /// </returns>
        /// <param name='idPlanoDeInsumo'>
        /// Id do plano de insumo
        /// </param>
        PlanoDeInsumo findPlanoDeInsumo(long idPlanoDeInsumo, bool paramDescLocal = false);

        /// <returns>
        /// Retorna o insumo planejado pelo plano de insumo.
        /// </returns>
        /// <param name='idPlanoInsumo'>
        /// O id do plano de insumo
        /// </param>
        List<InsumoPlanejado> findInsumoPlanejadoDoPlano(long idPlanoInsumo);

        /// <returns>
        /// Retorna a originacao do plano.
        /// </returns>
        /// <param name='idPlanoInsumo'>
        /// O id do plano de insumo.
        /// </param>
        List<Originacao> findOriginacaoDoPlano(long idPlanoInsumo);

        /// <returns>
        /// Retorna o insumo planejado específico.
        /// </returns>
        /// <param name='idInsumoPlanejado'>
        /// O id de insumo planejado.
        /// </param>
        InsumoPlanejado findInsumoPlanejado(long idInsumoPlanejado);

        /// <returns>
        /// Localiza todos os planos de insumo para uma data e uma safra de um determinado parceiro.
        /// </returns>
        /// <param name='data'>
        /// A data.
        /// </param>
        /// <param name='idSafra'>
        /// O id da safra.
        /// </param>
        /// <param name='idParceiro'>
        /// O id do parceiro.
        /// </param>
        List<PlanoDeInsumo> findPlanoDeInsumoPorDataAtendimentoESafraEParceiro(DateTime? data, long? idSafra, long? idParceiro = -1);

        /// <returns>
        /// Retorna os insumos obrigatorios não incluisoes no plano.
        /// </returns>
        /// <param name='idPlanoInsumo'>
        /// O id do plano de insumo
        string findInsumoObrigatoriosNaoInclusosPlano(long idPlanoInsumo);

        /// <returns>
        /// Retorna o valor minimo de pacotes no plano da safra (em reais ou em dolar)
        /// </returns>
        /// <param name='idPlanoInsumo'>
        /// Id do plano de insumo
        /// </param>
        string findValorMinimoPacotesDoPlano(long idPlanoInsumo);

        /// <returns>
        /// Retorna a quantidade minima de pacotes no plano de insumo
        /// </returns>
        /// <param name='idPlanoInsumo'>
        /// O id do plano de insumo
        /// </param>
        string findQtdMinimaPacotesDoPlano(long idPlanoInsumo);

        /// <returns>
        /// Deletar um plano de insumo.
        /// </returns>
        /// <param name='idPlanoDeInsumo'>
        /// O id de um plano de insumo
        /// </param>
        bool deletePlanoDeInsumo(long idPlanoDeInsumo);

        /// <returns>
        /// Retorna verdadeiro se existir ocorrência cadastrada.
        /// </returns>
        /// <param name='idParceiro'>
        /// O id do parceiro.
        /// <param name='idSafra'>
        /// O id da safra.
        bool findSafraTemOcorrencia(long idParceiro, long idSafra);

        /// <returns>
        /// Retorna verdadeiro se existir vistoria cadastrada.
        /// </returns>
        /// <param name='idParceiro'>
        /// O id do parceiro.
        /// <param name='idSafra'>
        /// O id da safra.
        bool findSafraTemVistoria(long idParceiro, long idSafra);

        /// <returns>
        /// Insere plano de insumo
        /// </returns>
        long? insertPlanoInsumos(long idSafra, decimal area, long idUmArea, decimal? potencialCompra, decimal? potencialCompraDolar, long idAtendimento, long? idNivelTec, decimal? produtPrevista, decimal? producaoFidelizada, int freteCif, long? idPropriedade, decimal? metaCif, decimal? metaFob, decimal? metaTerceiro, decimal? taxaServico, decimal? quantidadeServico, string obsServico, bool prestacaoServico, long? idUnidadeMedProdutividade, decimal? potencialCompraTotal, decimal volumeTON, long? IDPacote, decimal? PotencialdeCompraTotalDolar, string Codigo, long? IDTipoParceiro, DateTime? DataInicioVigencia, DateTime? DataFimVigencia, long? idFilial, long? idUsuario, long? idParceiro, long? idLocal, DateTime? dataCadastro);

        /// <returns>
        /// Deletar um insumo planejado
        /// </returns>
        /// <param name='idinsumoplanejado'>
        /// O id do insumo planejado.
        /// </param>
        bool deleteInsumoPlanejado(long idinsumoplanejado);

        /// <returns>
        /// Insere um insumo planejado.
        /// </returns>
        /// <param name='insumoPlanejado'>
        /// O insumo planejado.
        /// </param>
        long? insertInsumoPlanejado(InsumoPlanejado insumoPlanejado);

        /// <returns>
        /// Atualiza um insumo planejado.
        /// </returns>
        /// <param name='insumoPlanejado'>
        /// O insumo planejado.
        /// </param>
        bool updateInsumoPlanejado(InsumoPlanejado insumoPlanejado);

        /// <returns>
        /// Retorna os pacotes do plano de insumo
        /// </returns>
        /// <param name='idPlanoInsumo'>
        /// O id do plano de insumo
        /// </param>
        List<Pacote> findPacotesDoPlanoDeInsumo(long idPlanoInsumo);

        /// <returns>
        /// Retorna uma lista de planos de insumo
        /// </returns>
        /// <param name='idSafra'>
        /// O id da safra
        /// </param>
        /// <param name='idParceiro'>
        /// O id do parceiro
        /// </param>
        /// <param name='idPlanoInsumo'>
        /// O id do plano de insumo
        /// </param>
        List<PlanoDeInsumo> findTotaisCultura(long? idSafra, long? idParceiro, long? idPlanoInsumo);

        /// <summary>
        /// Returns true when the plan already holds a planned input for the product. Callers can
        /// check this before insertInsumoPlanejado so the same product is not added to one plan
        /// twice.
        /// </summary>
        bool findInsumoPlanejadoExiste(long idPlanoinsumo, long idProduto);

        /// <summary>
        /// Unlike the other lookups, this one is keyed by harvest and partner rather than by plan
        /// id. idVinculoImobiliario is nullable, so a caller may leave the property link open.
        /// </summary>
        List<InsumoPlanejado> FindInsumosPlanejados(long IDSafra, long IDParceiro, long? idVinculoImobiliario);
        #endregion

        /// <summary>
        /// Busca planos de insumos de um atendimento.
        /// </summary>
        /// <param name="idAtendimento">Id do atendimento.</param>
        /// <returns>Planos de insumos.</returns>
        List<PlanoDeInsumo> findPlanoDeInsumoPorAtendimento(long idAtendimento);

        /// <summary>
        /// Busca a data do atendimento atrelada ao plano de insumos.
        /// </summary>
        /// <param name="idPlanoInsumo">Id do plano de insumos.</param>
        /// <returns>Data do atendimento.</returns>
        DateTime findDataAtendimento(long idPlanoInsumo);

        #region - FIDELIZAÇÃO - 

        /// <returns>
        /// Metodo que verifica a vinculação com o pedido de venda
        /// </returns>
        /// <param name='IDPlanoInsumo'>
        /// O id do plano de insumo
        bool VerificaVinculoComPedido(long IDPlanoInsumo);

        #endregion
    }
}
