using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerVisualizarOportunidade: the reads and writes the screens make, through VisualizarOportunidadeDAO.
    /// </summary>
    public partial class VisualizarOportunidadeBO
    {
        private readonly VisualizarOportunidadeDAO VisualizarOportunidadeDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public VisualizarOportunidadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            VisualizarOportunidadeDAO = new VisualizarOportunidadeDAO(TransactionDB, Controller);
        }

        public Task<ContainerDadosPrincipais> GetDadosPrincipaisAsync(long Idoportunidade)
        {
            return VisualizarOportunidadeDAO.GetDadosPrincipaisAsync(Idoportunidade);
        }
        /// <summary>
        /// The opportunity's products and the sum of their quantities.
        /// </summary>
        public async Task<ContainerDadosProdutos> GetContainerDadosProdutosAsync(long IDOportunidade)
        {
            var produtos = await VisualizarOportunidadeDAO.GetListContainerDadosProdutosProdutoAsync(IDOportunidade) ?? new List<ContainerDadosProdutosProduto>();
            return new ContainerDadosProdutos
            {
                ListaProdutos = produtos,
                QuantidadeTotal = produtos.Sum(p => p.QUANTIDADE ?? 0)
            };
        }

        /// <summary>
        /// The opportunity's reason for not closing: its description and, in the reason's
        /// configured order, each configured field with its value (the follow-up fields as its
        /// children); the observation apart. Null when the opportunity has no reason.
        /// </summary>
        public Task<ContainerDadosMotivo> GetDadosMotivoAsync(long IDOportunidade)
        {
            return Task.Run(() =>
            {
                var motivo = new OportunidadeMotivoNaoFechamentoDAO(TransactionDB, Controller).GetPorIdOportunidade(IDOportunidade);
                if (motivo == null)
                    return null;

                var campos = new OportunidadeMotivoDadoNaoFechamentoDAO(TransactionDB, Controller).GetListByIDOportunidadeMotivo(motivo.IDOportunidadeMotivo)
                             ?? new List<OportunidadeMotivoDadoNaoFechamento>();
                var container = new ContainerDadosMotivo
                {
                    Motivo = motivo.IDOportunidadeMotivoDescricao,
                    ListCampos = new List<ItemMotivo>(),
                    PossuiObservacao = !string.IsNullOrWhiteSpace(motivo.DescricaoMotivoNaoFechamento),
                    ItemObservacao = ItemDoMotivo(Drarator.Commom.TZ.TXT_OBSERVACAO(), null, motivo.DescricaoMotivoNaoFechamento)
                };

                string SimNao(bool valor) => valor ? Drarator.Commom.TZ.TXT_SIM() : Drarator.Commom.TZ.TXT_NAO();

                foreach (var campo in campos)
                {
                    ItemMotivo item = null;
                    switch (campo.DadoDeNaoFechamento)
                    {
                        case DadoDeNaoFechamento.Ano:
                        case DadoDeNaoFechamento.ANO:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_ANO(), campo.Nomenclatura, motivo.Ano?.ToString());
                            break;
                        case DadoDeNaoFechamento.Observacao:
                        case DadoDeNaoFechamento.Descricao:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_OBSERVACAO(), campo.Nomenclatura, motivo.DescricaoMotivoNaoFechamento);
                            break;
                        case DadoDeNaoFechamento.PrecoConcorrente:
                        case DadoDeNaoFechamento.PRECOCONCORRENTE:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_PRECODOCONCORRENTE(), campo.Nomenclatura, motivo.PrecoConcorrente.ToString("n2"));
                            break;
                        case DadoDeNaoFechamento.EmpresaConcorrente:
                        case DadoDeNaoFechamento.EMPRESACONCORRENTE:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_CONCORRENTE(), campo.Nomenclatura, motivo.IDEmpresaconcorrenteDescricao);
                            break;
                        case DadoDeNaoFechamento.ComprouDaConcorrencia:
                        case DadoDeNaoFechamento.CONCORRENTE:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_COMPROUDACONCORRENCIA(), campo.Nomenclatura, SimNao(motivo.ComprouDaConcorrencia));
                            break;
                        case DadoDeNaoFechamento.PretendeComprarNoFuturo:
                        case DadoDeNaoFechamento.PRETENDECOMPRARNOFUTURO:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_PRETENDECOMPRARNOFUTURO(), campo.Nomenclatura, SimNao(motivo.PretendeComprarNoFuturo));
                            if (motivo.TempoMes != null)
                            {
                                item.Filhos = new List<ItemMotivo>
                                {
                                    ItemDoMotivo(Drarator.Commom.TZ.TXT_EMQUANTOTEMPOMESES(), null, motivo.TempoMes.ToString()),
                                    ItemDoMotivo(Drarator.Commom.TZ.TXT_DESEJAPROGRAMARALERTA(), null, SimNao(motivo.ProgramarAlerta))
                                };
                            }
                            break;
                        case DadoDeNaoFechamento.DiferencialDeCondicaoDePagamento:
                        case DadoDeNaoFechamento.CONDICAODEPAGAMENTODIFERENCIADA:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_DIFERENCIALDECONDICAODEPAGAMENTO(), campo.Nomenclatura, motivo.IDDiferencialCondicaoDePagamentoDescricao);
                            break;
                        case DadoDeNaoFechamento.Grupo:
                        case DadoDeNaoFechamento.GRUPO:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_GRUPO(), campo.Nomenclatura, motivo.IDGRupoDescricao);
                            break;
                        case DadoDeNaoFechamento.Marca:
                        case DadoDeNaoFechamento.MARCA:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_MARCA(), campo.Nomenclatura, motivo.IDMarcaDescricao);
                            break;
                        case DadoDeNaoFechamento.Produto:
                        case DadoDeNaoFechamento.PRODUTO:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_PRODUTO(), campo.Nomenclatura, motivo.IDProdutoDescricao);
                            break;
                        case DadoDeNaoFechamento.PRODUTOCONCORRENTE:
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_PRODUTO(), campo.Nomenclatura, motivo.IDProdutoConcorrenteDescricao);
                            break;
                        case DadoDeNaoFechamento.IndisponibilidadeDeEstoque:
                        case DadoDeNaoFechamento.INDISPONIBILIDADEDEESTOQUE:
                            // 0 none, 1 the company, anything else the factory.
                            string indisponibilidade = motivo.IndisponibilidadeDeEstoque == 0 ? "N/D"
                                : motivo.IndisponibilidadeDeEstoque == 1 ? Drarator.Commom.TZ.MENU_EMPRESA() : Drarator.Commom.TZ.TXT_FABRICA();
                            item = ItemDoMotivo(Drarator.Commom.TZ.TXT_INDISPONIBILIDADEDEESTOQUE(), campo.Nomenclatura, indisponibilidade);
                            break;
                        case DadoDeNaoFechamento.MotivoDeDesistencia:
                        case DadoDeNaoFechamento.MOTIVODESISTENCIA:
                            item = ItemDoMotivo(Drarator.Commom.TZ.MENU_MOTIVO_DESISTENCIA(), campo.Nomenclatura, motivo.IDMotivoDesistenciaDescricao);
                            break;
                        case DadoDeNaoFechamento.OrigemDaCompra:
                        case DadoDeNaoFechamento.ORIGEMDACOMPRA:
                            item = ItemDoMotivo(Drarator.Commom.TZ.MENU_ORIGEM_DA_COMPRA(), campo.Nomenclatura, motivo.IDOrigemCompraDescricao);
                            break;
                        case DadoDeNaoFechamento.TipoDeIndeferimentoDeCredito:
                        case DadoDeNaoFechamento.TIPOINDEFERIMENTODECREDITO:
                            item = ItemDoMotivo(Drarator.Commom.TZ.MENU_TIPO_DE_INDEFERIMENTO_DE_CREDITO(), campo.Nomenclatura, motivo.IDTipoIndeferimentoCreditoDescricao);
                            if (motivo.IDBancoCooperativa != 0)
                                item.Filhos = new List<ItemMotivo> { ItemDoMotivo(Drarator.Commom.TZ.TXT_BANCO(), null, motivo.IDBancoCooperativaDescricao) };
                            break;
                        case DadoDeNaoFechamento.TipoDeInsatisfacao:
                        case DadoDeNaoFechamento.TIPOINSATISFACAO:
                            item = ItemDoMotivo(Drarator.Commom.TZ.MENU_TIPODEINSATISFACAO(), campo.Nomenclatura, motivo.IDTipoInsatisfacaoDescricao);
                            item.Filhos = new List<ItemMotivo> { ItemDoMotivo(Drarator.Commom.TZ.TXT_DEPARTAMENTOGERADORDAINSATISFACAO(), null, motivo.IDDepartamentoGeradorInsatisfacaoDescricao) };
                            break;
                    }
                    if (item != null)
                        container.ListCampos.Add(item);
                }
                return container;
            });
        }

        /// <summary>
        /// One field of the reason: the configured name, else the default label; "N/D" for no
        /// value.
        /// </summary>
        private static ItemMotivo ItemDoMotivo(string Rotulo, string Nomenclatura, string Valor)
        {
            return new ItemMotivo
            {
                Label = string.IsNullOrEmpty(Nomenclatura) ? Rotulo : Nomenclatura,
                ValorString = string.IsNullOrEmpty(Valor) ? "N/D" : Valor
            };
        }
    }
}
