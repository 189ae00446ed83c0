using CRM.Entidades.container;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ParceiroClassificacaoParceiro: the reads and writes the screens make, through ParceiroClassificacaoParceiroDAO.
    /// </summary>
    public partial class ParceiroClassificacaoParceiroBO
    {
        private readonly ParceiroClassificacaoParceiroDAO ParceiroClassificacaoParceiroDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ParceiroClassificacaoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ParceiroClassificacaoParceiroDAO = new ParceiroClassificacaoParceiroDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(ParceiroClassificacaoParceiro ParceiroClassificacaoParceiro)
        {
            return ParceiroClassificacaoParceiroDAO.SalvarAsync(ParceiroClassificacaoParceiro);
        }

        public ParceiroClassificacaoParceiro GetPorParceiro(long IDParceiro)
        {
            return ParceiroClassificacaoParceiroDAO.GetPorParceiro(IDParceiro);
        }

        /// <summary>
        /// The partner's classification group with its classifications, when asked.
        /// </summary>
        public ParceiroClassificacaoParceiro GetPorParceiro(long IDParceiro, bool CarregarClassificacoes)
        {
            var ParceiroClassificacaoParceiro = ParceiroClassificacaoParceiroDAO.GetPorParceiro(IDParceiro);
            if (ParceiroClassificacaoParceiro != null && CarregarClassificacoes)
            {
                var Classificacoes = new ParceiroClassificacaoDAO(TransactionDB, Controller)
                    .GetPorParceiroClassificacaoParceiro(ParceiroClassificacaoParceiro.IDParceiroClassificacaoParceiro);
                Classificacoes.ForEach(CarregaClassificacaoEItem);
                ParceiroClassificacaoParceiro.ListParceiroClassificacao = Classificacoes;
            }
            return ParceiroClassificacaoParceiro;
        }

        /// <summary>
        /// The partner's classification group (null when the partner has none yet). With
        /// CarregarClassificacoes its classifications come along, narrowed by the filter: the
        /// classification and item chosen (0 for any) and the validity window (a classification
        /// starting on or after DataInicioVigencia and ending, when it ends, on or before
        /// DataFimVigencia).
        /// </summary>
        public async Task<ParceiroClassificacaoParceiro> GetParceiroClassificacaoAndroidAsync(ContainerFiltroParceiroClassificacao Filtro, bool CarregarClassificacoes = false)
        {
            var ParceiroClassificacaoParceiro = await ParceiroClassificacaoParceiroDAO.GetPorParceiroAsync(Filtro.IDParceiro);
            if (ParceiroClassificacaoParceiro == null || !CarregarClassificacoes)
                return ParceiroClassificacaoParceiro;

            IEnumerable<ParceiroClassificacao> Classificacoes = await CarregarParceiroClassificacoesAsync(ParceiroClassificacaoParceiro.IDParceiroClassificacaoParceiro);
            if (Filtro.IDClassificacaoParceiro != 0)
                Classificacoes = Classificacoes.Where(c => c.IDClassificacaoParceiro == Filtro.IDClassificacaoParceiro);
            if (Filtro.IDItemClassificacaoParceiro != 0)
                Classificacoes = Classificacoes.Where(c => c.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro == Filtro.IDItemClassificacaoParceiro);
            if (Filtro.DataInicioVigencia != null)
                Classificacoes = Classificacoes.Where(c => c.DataInicioVigencia.Date >= Filtro.DataInicioVigencia.Value.Date);
            if (Filtro.DataFimVigencia != null)
                Classificacoes = Classificacoes.Where(c => c.DataFimVigencia == null || c.DataFimVigencia.Value.Date <= Filtro.DataFimVigencia.Value.Date);
            ParceiroClassificacaoParceiro.ListParceiroClassificacao = Classificacoes.ToList();
            return ParceiroClassificacaoParceiro;
        }

        /// <summary>
        /// The classifications of a partner's group, each with its classification and item.
        /// </summary>
        public async Task<List<ParceiroClassificacao>> CarregarParceiroClassificacoesAsync(long IDParceiroClassificacaoParceiro)
        {
            var Classificacoes = await new ParceiroClassificacaoDAO(TransactionDB, Controller).GetPorParceiroClassificacaoParceiroAsync(IDParceiroClassificacaoParceiro);
            var ClassificacaoParceiroDAO = new ClassificacaoParceiroDAO(TransactionDB, Controller);
            var ItemClassificacaoParceiroDAO = new ItemClassificacaoParceiroDAO(TransactionDB, Controller);
            foreach (var Classificacao in Classificacoes)
            {
                Classificacao.ClassificacaoParceiroEntidade = await ClassificacaoParceiroDAO.GetGenericAsync(Classificacao.IDClassificacaoParceiro);
                var IDItem = Classificacao.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro;
                if (IDItem != null)
                    Classificacao.ItemClassificacaoParceiroEntidade = await ItemClassificacaoParceiroDAO.GetGenericAsync(IDItem.Value);
            }
            return Classificacoes;
        }

        private void CarregaClassificacaoEItem(ParceiroClassificacao Classificacao)
        {
            Classificacao.ClassificacaoParceiroEntidade = new ClassificacaoParceiroDAO(TransactionDB, Controller).GetGeneric(Classificacao.IDClassificacaoParceiro);
            var IDItem = Classificacao.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro;
            if (IDItem != null)
                Classificacao.ItemClassificacaoParceiroEntidade = new ItemClassificacaoParceiroDAO(TransactionDB, Controller).GetGeneric(IDItem.Value);
        }

        /// <summary>
        /// Saves the classifications in ListParceiroClassificacao for every partner group in
        /// ListParceiro (a new group gets its id). A classification whose item already has another
        /// classification of the group in an overlapping validity window is an inconsistency: then
        /// nothing is saved and a CRM.Entidades.container.MultiClassificacaoParceiro.ConteinerInconscistencia
        /// comes back. Otherwise "OK" (with ApenasValidar nothing is written either).
        /// </summary>
        public async Task<dynamic> SalvarAsync(CRM.Entidades.container.MultiClassificacaoParceiro.ConteinerListClassificacaoParceiro Lista, bool ApenasValidar)
        {
            var Inconsistencias = new CRM.Entidades.container.MultiClassificacaoParceiro.ConteinerInconscistencia();
            var Classificacoes = Lista?.ListParceiroClassificacao ?? new List<ParceiroClassificacao>();
            Classificacoes.ForEach(CarregaClassificacaoEItem);
            var ClassificacaoDAO = new ParceiroClassificacaoDAO(TransactionDB, Controller);

            foreach (var Grupo in Lista?.ListParceiro ?? new List<ParceiroClassificacaoParceiro>())
            {
                var Existentes = Grupo.IDParceiroClassificacaoParceiro > 0
                    ? ClassificacaoDAO.GetPorParceiroClassificacaoParceiro(Grupo.IDParceiroClassificacaoParceiro)
                    : new List<ParceiroClassificacao>();
                Existentes.ForEach(CarregaClassificacaoEItem);

                foreach (var Nova in Classificacoes)
                {
                    var IDItem = Nova.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro;
                    var Conflito = Existentes.FirstOrDefault(e => e.IDParceiroClassificacao != Nova.IDParceiroClassificacao
                        && e.ClassificacaoParceiroEntidade?.IDItemClassificacaoParceiro == IDItem
                        && e.DataInicioVigencia <= (Nova.DataFimVigencia ?? DateTime.MaxValue)
                        && Nova.DataInicioVigencia <= (e.DataFimVigencia ?? DateTime.MaxValue));
                    if (Conflito != null)
                    {
                        Inconsistencias.ListInconscistencias.Add(new CRM.Entidades.container.MultiClassificacaoParceiro.Inconscistencia
                        {
                            IDParceiro = Grupo.IDParceiro,
                            Descricao = $"{Grupo.ParceiroEntidade?.nome ?? Grupo.IDParceiro.ToString()}: {Nova.ItemClassificacaoParceiroEntidade?.Descricao} já possui a classificação {Conflito.ClassificacaoParceiroEntidade?.Descricao} vigente de {Conflito.DataInicioVigencia:dd/MM/yyyy}" + (Conflito.DataFimVigencia.HasValue ? $" a {Conflito.DataFimVigencia:dd/MM/yyyy}" : "") + "."
                        });
                    }
                }
            }

            if (Inconsistencias.ListInconscistencias.Count > 0)
                return Inconsistencias;
            if (ApenasValidar)
                return "OK";

            var Agora = Contexto.Instance.DataHoraAtual;
            foreach (var Grupo in Lista?.ListParceiro ?? new List<ParceiroClassificacaoParceiro>())
            {
                if (Grupo.IDParceiroClassificacaoParceiro <= 0)
                    Grupo.IDParceiroClassificacaoParceiro = (Controller ?? DralaTraController.Instance).GetNextID("PARCEIROCLASSIFICACAOPARCEIRO", "", null, TransactionDB);
                await ParceiroClassificacaoParceiroDAO.SalvarAsync(Grupo);

                foreach (var Nova in Classificacoes)
                {
                    var Copia = Lista.ListParceiro.Count == 1 ? Nova : new ParceiroClassificacao
                    {
                        IDClassificacaoParceiro = Nova.IDClassificacaoParceiro,
                        DataInicioVigencia = Nova.DataInicioVigencia,
                        DataFimVigencia = Nova.DataFimVigencia,
                        Principal = Nova.Principal
                    };
                    if (Copia.IDParceiroClassificacao <= 0)
                    {
                        Copia.IDParceiroClassificacao = (Controller ?? DralaTraController.Instance).GetNextID("PARCEIROCLASSIFICACAO", "", null, TransactionDB);
                        Copia.Datahoracriado = Agora;
                    }
                    Copia.Datahoraalterado = Agora;
                    Copia.IDParceiroClassificacaoParceiro = Grupo.IDParceiroClassificacaoParceiro;
                    await ClassificacaoDAO.SalvarAsync(Copia);
                }
            }
            return "OK";
        }
    }
}
