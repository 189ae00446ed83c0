using System.Linq;
using CRM.Entidades.enums;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over LeadLinhaDoTempo: the reads and writes the screens make, through LeadLinhaDoTempoDAO.
    /// </summary>
    public partial class LeadLinhaDoTempoBO
    {
        private readonly LeadLinhaDoTempoDAO LeadLinhaDoTempoDAO;

        public LeadLinhaDoTempoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            LeadLinhaDoTempoDAO = new LeadLinhaDoTempoDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<LeadLinhaDoTempo> GetLeadsLinhaDoTempoPorIdLead(long IDLead)
        {
            return LeadLinhaDoTempoDAO.GetLeadsLinhaDoTempoPorIdLead(IDLead);
        }

        public Task SalvarAsync(LeadLinhaDoTempo _LeadLinhaDoTempo)
        {
            return LeadLinhaDoTempoDAO.SalvarAsync(_LeadLinhaDoTempo);
        }

        public void Excluir(long _IdLeadLinhaDoTempo)
        {
            LeadLinhaDoTempoDAO.Excluir(_IdLeadLinhaDoTempo);
        }

        /// <summary>
        /// A new timeline entry of the current user, now, for the operation: its title and icon
        /// follow the operation, its text says what changed (from the old to the new value).
        /// Notes and attachments show their edit and remove buttons.
        /// </summary>
        public ItemDCTimeLineLead NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum TipoOperacao, string ValorAnterior = null, string ValorAtual = null, string IDObjeto = null)
        {
            var agora = Contexto.Instance.DataHoraAtual;
            var item = new ItemDCTimeLineLead
            {
                Tipo = ItemDCTimeLine.TipoItemTimeLine.Paragrafo,
                TipoOperacao = TipoOperacao,
                ValorAnterior = ValorAnterior,
                ValorAtual = ValorAtual,
                IdObjeto = IDObjeto,
                DataHora = agora,
                DataHoraAlteracao = agora,
                Hora = agora.ToString("HH:mm"),
                IDUsuario = Contexto.Instance.IDUsuario,
                NomeUsuario = Contexto.Instance.UsuarioLogin?.Nome,
                Opcoes = new OpcoesItemDCTimeLine
                {
                    mostraBotoes = TipoOperacao == TipoOporacaoLeadTimeLineEnum.Nota || TipoOperacao == TipoOporacaoLeadTimeLineEnum.AnexoInseridoNoLead
                }
            };
            PreencheTexto(item);
            return item;
        }

        /// <summary>
        /// The heading row of a day in the timeline.
        /// </summary>
        public ItemDCTimeLineLead GerarSeparador(DateTime Data)
        {
            return new ItemDCTimeLineLead
            {
                Tipo = ItemDCTimeLine.TipoItemTimeLine.Separador,
                TipoOperacao = TipoOporacaoLeadTimeLineEnum.Nenhum,
                DataHora = Data,
                DataHoraAlteracao = Data,
                Hora = string.Empty,
                Titulo = Data.ToString("dd/MM/yyyy"),
                Icone = "calendar",
                Opcoes = new OpcoesItemDCTimeLine()
            };
        }

        /// <summary>
        /// The stored timeline of a lead as screen rows.
        /// </summary>
        public async Task<List<ItemDCTimeLineLead>> GerarItemDcTimeLineLeadAsync(long IDLead)
        {
            var lista = await Task.Run(() => LeadLinhaDoTempoDAO.GetLeadsLinhaDoTempoPorIdLead(IDLead));
            return AjustaLeadLinhaDoTempoParaItemDCLinhaDoTempoLead(lista);
        }

        /// <summary>
        /// Stored timeline rows as screen rows, newest first, with a day heading before the
        /// entries of each day.
        /// </summary>
        public List<ItemDCTimeLineLead> AjustaLeadLinhaDoTempoParaItemDCLinhaDoTempoLead(List<LeadLinhaDoTempo> LeadLinhaDoTempos)
        {
            var retorno = new List<ItemDCTimeLineLead>();
            DateTime? dia = null;
            foreach (var linha in (LeadLinhaDoTempos ?? new List<LeadLinhaDoTempo>()).OrderByDescending(l => l.DataHoraCadastro))
            {
                if (dia != linha.DataHoraCadastro.Date)
                {
                    dia = linha.DataHoraCadastro.Date;
                    retorno.Add(GerarSeparador(dia.Value));
                }
                var item = new ItemDCTimeLineLead
                {
                    Tipo = ItemDCTimeLine.TipoItemTimeLine.Paragrafo,
                    IdOrigem = linha.IDLeadLinhaDoTempo,
                    IDLead = linha.IDLead,
                    TipoOperacao = linha.TipoOperacao,
                    ValorAnterior = linha.ValorAnterior,
                    ValorAtual = linha.ValorAtual,
                    IdObjeto = linha.IDObjeto,
                    DataHora = linha.DataHoraCadastro,
                    DataHoraAlteracao = linha.DataHoraCadastro,
                    Hora = linha.DataHoraCadastro.ToString("HH:mm"),
                    IDUsuario = linha.IDUsuarioCadastro,
                    Opcoes = new OpcoesItemDCTimeLine
                    {
                        mostraBotoes = linha.IDUsuarioCadastro == Contexto.Instance.IDUsuario
                                       && (linha.TipoOperacao == TipoOporacaoLeadTimeLineEnum.Nota || linha.TipoOperacao == TipoOporacaoLeadTimeLineEnum.AnexoInseridoNoLead)
                    }
                };
                PreencheTexto(item);
                retorno.Add(item);
            }
            return retorno;
        }

        private static void PreencheTexto(ItemDCTimeLineLead item)
        {
            string titulo, icone;
            switch (item.TipoOperacao)
            {
                case TipoOporacaoLeadTimeLineEnum.LeadInserido: titulo = "Lead cadastrado"; icone = "user-plus"; break;
                case TipoOporacaoLeadTimeLineEnum.LeadConvertido: titulo = "Lead convertido"; icone = "exchange-alt"; break;
                case TipoOporacaoLeadTimeLineEnum.AnexoInseridoNoLead: titulo = "Anexo inserido"; icone = "paperclip"; break;
                case TipoOporacaoLeadTimeLineEnum.AnexoRemovidoDoLead: titulo = "Anexo removido"; icone = "paperclip"; break;
                case TipoOporacaoLeadTimeLineEnum.Nota: titulo = "Nota"; icone = "sticky-note"; break;
                case TipoOporacaoLeadTimeLineEnum.InclusaoProduto: titulo = "Produto incluído"; icone = "box"; break;
                case TipoOporacaoLeadTimeLineEnum.ExclusaoProduto: titulo = "Produto excluído"; icone = "box"; break;
                case TipoOporacaoLeadTimeLineEnum.NomeAlterado: titulo = "Nome alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.EmailAlterado: titulo = "E-mail alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.EmpresaAlterada: titulo = "Empresa alterada"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.CelularAlterado: titulo = "Celular alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.TelefoneAlterado: titulo = "Telefone alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.CepAlterado: titulo = "CEP alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.FacebookAlterado: titulo = "Facebook alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.HomePageAlterado: titulo = "Home page alterada"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.InstagramAlterado: titulo = "Instagram alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.LinkedinAlterado: titulo = "LinkedIn alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.EnderecoAlterado: titulo = "Endereço alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.BairroAlterado: titulo = "Bairro alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.EtapaAlterado: titulo = "Etapa alterada"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.SetorAlterado: titulo = "Setor alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.CanalAlterado: titulo = "Canal alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.CidadeAlterada: titulo = "Cidade alterada"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.ResponsavelAlterado: titulo = "Responsável alterado"; icone = "edit"; break;
                case TipoOporacaoLeadTimeLineEnum.CampoAdicionalAlterado: titulo = "Campo adicional alterado"; icone = "edit"; break;
                default: titulo = string.Empty; icone = "info-circle"; break;
            }
            item.Titulo = titulo;
            item.Icone = icone;
            if (!string.IsNullOrEmpty(item.ValorAnterior))
                item.Descricao = string.Format("{0}: de {1} para {2}", titulo, item.ValorAnterior, item.ValorAtual ?? string.Empty);
            else if (!string.IsNullOrEmpty(item.ValorAtual))
                item.Descricao = string.IsNullOrEmpty(titulo) ? item.ValorAtual : titulo + ": " + item.ValorAtual;
            else
                item.Descricao = titulo;
        }
    }
}
