/*
 * Declares the trip storage contract, extending IRepository<Viagem>. It covers trips, their
 * expenses and expense attachments, the vehicles and paving types tied to a trip, and odometer and
 * distance reads. Trip-level members take the id that insertViagem returns as a nullable long.
 * Expense writes pair a Despesa id with the trip id on insert and with the DespesaViagem id on
 * update. Despesa, DespesaViagem, Veiculo, TipoPavimentacao, DespesaAnexo and Atendimento are
 * written fully qualified because their namespaces are not imported.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.domain.tipoviagem;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.viagem
{
    public interface IViagemRepository : IRepository<Viagem>
    {
        bool deleteDespesaViagem(long idDespesaViagem);
        com.pelnedex.crm.domain.despesa.Despesa findDespesaPorID(long IDDespesa);
        Task<bool> ExcluirAsync(long idViagem);

        /// <summary>
        /// Returns the new id as long?. novoFornecedor is passed as an int alongside the free-text
        /// fornecedor and the nullable idfornecedor, and cambio is nullable while moeda is a
        /// string.
        /// </summary>
        long? insertDespesaViagem(long idDespesa, string numeroDocumento, decimal quantidade,
                             string fornecedor, decimal valor, DateTime? data, long idViagem, String observacao, decimal? kmAtual, String moeda, decimal? cambio, bool rateioManual,
                             int novoFornecedor, long? idfornecedor, long? idCidade);

        /// <summary>
        /// Ocupantes takes IMultiSeletor items. The requisicao, requisicaofechada and
        /// requisicaocancelada flags are independent bools, so the signature itself does not stop
        /// more than one of them from being true.
        /// </summary>
        long? insertViagem(long idParceiro, long idVeiculo, DateTime? dataSaida, DateTime? dataChegada,
            string horaSaida, string horaChegada, decimal? kmSaida, decimal? kmChegada,
            String observacao, decimal? valor, string origem, string destino,
            string latitudeSaida, string longitudeSaida, string latitudeChegada, string longitudeChegada,
            long? idTipoDeViagem, bool requisicao, bool requisicaofechada, bool requisicaocancelada, long? idviagemrequisicao, List<IMultiSeletor> Ocupantes);

        void updateDespesaViagem(long idDespesa, string numeroDocumento, decimal quantidade,
                                 string fornecedor, decimal valor, DateTime? data, String observacao, decimal? kmAtual, long idDespesaViagem, String moeda, decimal? cambio, bool rateioManual,
                                 int novoFornecedor, long? idfornecedor, long? idCidade);

        /// <summary>
        /// Unlike insertViagem, the update takes only the arrival coordinates, not the departure
        /// ones. It also returns nothing and takes idViagem partway through the argument list.
        /// </summary>
        void updateViagem(long idParceiro, long idVeiculo, DateTime? dataSaida, DateTime? dataChegada,
            string horaSaida, string horaChegada, decimal? kmSaida, decimal? kmChegada,
            String observacao, decimal? valor, string origem, string destino,
            string latitudeChegada, string longitudeChegada, long idViagem,
            long? idTipoDeViagem, bool requisicao, bool requisicaofechada, bool requisicaocancelada, long? idviagemrequisicao, List<IMultiSeletor> Ocupantes);
        void corrigeValor(long idViagem);

        void updateTabelaKmViagem(decimal kmTotal, decimal valor, long idTabelaKm, long idTabelaKmViagem);
        void updateKmViagem(long idViagem);

        Viagem findViagem(long idViagem);
        /// <summary>
        /// Paging defaults to startRowIndex 0 and maximumRows 50. data may be null, but
        /// incluirRequisicoes must always be passed.
        /// </summary>
        List<Viagem> findViagens(DateTime? data, Boolean incluirRequisicoes, int startRowIndex = 0, int maximumRows = 50);
        List<Viagem> findViagensPorVeiculo(long idVeiculo);
        Viagem findViagensComKmAbertoEm30Dias(long idParceiro, long idVeiculo);

        List<com.pelnedex.crm.domain.veiculo.Veiculo> findVeiculos(DateTime? dataSaidaViagem, String descSemVeiculo);
        com.pelnedex.crm.domain.veiculo.Veiculo findVeiculoPadraoDoUsuario(long idUsuario, DateTime? dataSaida);
        decimal findKmChegadaVeiculo(long idVeiculo, long? idViagem);
        bool findViagemTemServico(long idViagem);
        /// <summary>
        /// Returns a double from two latitude and longitude pairs passed as doubles. findKmViagem
        /// instead works from a stored trip id.
        /// </summary>
        double calculaKmDoisPontos(Double  latP1, Double lonP1, Double latP2, Double lonP2);
        double findKmViagem(long idViagem);
        List<TipoViagem> findTipoViagem();
        TipoViagem findTipoViagem(long idTipoViagem);
        List<com.pelnedex.crm.domain.tipopavimentacao.TipoPavimentacao> findTiposPavimentacaoComKmChegada(long idViagem);
        List<com.pelnedex.crm.domain.tipopavimentacao.TipoPavimentacao> findTiposPavimentacaoSemKMChegada(long? idTipoViagem, DateTime dataSaida);
        List<com.pelnedex.crm.domain.despesa.Despesa> findDespesas();
        List<com.pelnedex.crm.domain.despesaviagem.DespesaViagem> findDespesasViagem(long idViagem);
        com.pelnedex.crm.domain.despesaviagem.DespesaViagem findDespesaViagem(long idDespesaViagem);

        void insertTipoPavimentacao(long idViagem, com.pelnedex.crm.domain.tipopavimentacao.TipoPavimentacao tipoPavimentacao);

        void salvaPavimentacao(long idViagem, List<com.pelnedex.crm.domain.tipopavimentacao.TipoPavimentacao> pavimentacoesNovas);

        /// <summary>
        /// idViagem is nullable, so a call does not have to name a trip.
        /// </summary>
        Boolean TemKmDentroIntervalo(long idVeiculo, decimal kmInformada, long? idViagem);

        Boolean updateAtendimentoViagem(long idAtendimento);

        List<com.pelnedex.crm.domain.atendimento.Atendimento> FindAtendimentosPorData(DateTime dataInicio, DateTime? dataFim, long idUsuario, bool tratarHora);

        com.pelnedex.crm.domain.veiculo.Veiculo findVeiculoPadrao();

        List<com.pelnedex.crm.domain.despesaanexo.DespesaAnexo> findAnexosDespesa(long idDespesaViagem);

        int insertAnexoDespesa(com.pelnedex.crm.domain.despesaanexo.DespesaAnexo anexo);

        int updateAnexoDespesa(com.pelnedex.crm.domain.despesaanexo.DespesaAnexo anexo);

        int deleteAnexoDespesa(long idDespesaAnexo);

        List<Viagem> GetViagensDoUsuarioPorPeriodo(long IDUsuario, long IDDespesa);

        /// <summary>
        /// Both methods return trip ids as a list of long. GetViagensSemDespesas also takes an
        /// optional trip id that defaults to null.
        /// </summary>
        List<long> GetViagensSemDespesas(long? idViagem = null);

        List<long> GetViagensComDespesasSemAnexoObrigatorio();
    }
}
