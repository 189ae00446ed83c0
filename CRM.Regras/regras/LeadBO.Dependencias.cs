using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container.Lead;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class LeadBO
    {
        private CRM.DAO.interfaces.ITransactionDB TransacaoLead => LeadDAO.TransactionDB;

        /// <summary>
        /// The lead; with CarregarDependencias its city, stage, sector, origin and responsible user,
        /// and its attachments, products and extra fields (each with its configuration) come along.
        /// </summary>
        public async Task<Lead> GetLeadAsync(long IdLead, bool CarregarDependencias)
        {
            var lead = await LeadDAO.GetLeadAsync(IdLead);
            if (lead == null || !CarregarDependencias)
                return lead;

            var TransactionDB = TransacaoLead;
            if (lead.IDCidade.HasValue)
                lead.CidadeEntidade = new CidadeDAO(TransactionDB).Get(lead.IDCidade.Value);
            lead.EtapaLeadEntidade = new EtapaLeadDAO(TransactionDB).GetGeneric(lead.IDEtapaLead);
            if (lead.IDSetorLead.HasValue)
                lead.SetorLeadEntidade = new SetorLeadDAO(TransactionDB).Get(lead.IDSetorLead.Value);
            if (lead.IDOrigemLead.HasValue)
                lead.TipoOrigemClienteOportunidadeEntidade = new TipoOrigemClienteOportunidadeDAO(TransactionDB).Get(lead.IDOrigemLead.Value);
            lead.UsuarioEntidade = new UsuarioDAO(TransactionDB).Get(lead.IDUsuario);
            lead.LeadAnexos = new LeadAnexoDAO(TransactionDB).GetListByIDLead(lead.IDLead);
            lead.LeadProdutos = new LeadProdutoDAO(TransactionDB).GetListByIDLead(lead.IDLead);

            var configuracaoDAO = new ConfiguradorLeadAdicionaisDAO(TransactionDB);
            lead.LeadInformacoesAdicionais = new LeadInformacoesAdicionaisDAO(TransactionDB).GetLeadsInformacoesAdicionaisPorIdLead(lead.IDLead);
            var tratar = new LeadInformacoesAdicionaisBO(TransactionDB);
            foreach (var info in lead.LeadInformacoesAdicionais)
            {
                info.ConfiguradorLeadAdicionaisEntidade = configuracaoDAO.GetConfiguradorLeadAdicional(info.IDConfiguradorLeadAdicionais);
                if (info.ConfiguradorLeadAdicionaisEntidade != null)
                    info.ValorTratado = tratar.TratarValor(info.Valor, info.ConfiguradorLeadAdicionaisEntidade.Tipo);
            }
            return lead;
        }

        /// <summary>
        /// Saves the lead (a new one, id -1 or 0, gets its id and registration data); with
        /// SalvarDependencias also its attachments (those marked Excluido are deleted), products and
        /// extra fields.
        /// </summary>
        public async Task SalvarAsync(Lead _Lead, bool SalvarDependencias)
        {
            var TransactionDB = TransacaoLead;
            if (_Lead.IDLead <= 0)
            {
                _Lead.IDLead = DralaTraController.Instance.GetNextID("LEAD", "", null, TransactionDB);
                _Lead.DataHoraCadastro = _Lead.DataHoraCadastro ?? Contexto.Instance.DataHoraAtual;
                _Lead.IDUsuarioCadastro = _Lead.IDUsuarioCadastro ?? Contexto.Instance.IDUsuario;
                _Lead.IDGrupoEmpresarial = _Lead.IDGrupoEmpresarial ?? Contexto.Instance.IDGrupoEmpresarial;
                _Lead.Ativo = _Lead.Ativo ?? true;
            }
            await LeadDAO.SalvarAsync(_Lead);

            if (!SalvarDependencias)
                return;

            var anexoDAO = new LeadAnexoDAO(TransactionDB);
            foreach (var anexo in _Lead.LeadAnexos ?? new List<LeadAnexo>())
            {
                if (anexo.Excluido)
                {
                    if (anexo.IDLeadAnexo > 0)
                        anexoDAO.Remover(anexo.IDLeadAnexo);
                    continue;
                }
                if (anexo.IDLeadAnexo <= 0)
                    anexo.IDLeadAnexo = DralaTraController.Instance.GetNextID("LEADANEXO", "", null, TransactionDB);
                anexo.IDLead = _Lead.IDLead;
                anexoDAO.Salvar(anexo);
            }

            var produtoDAO = new LeadProdutoDAO(TransactionDB);
            var produtosSalvos = produtoDAO.GetListByIDLead(_Lead.IDLead);
            var produtos = _Lead.LeadProdutos ?? new List<LeadProduto>();
            // Products taken off the lead on the screen are deleted.
            foreach (var salvo in produtosSalvos.Where(s => !produtos.Any(p => p.IDLeadProduto == s.IDLeadProduto)))
                produtoDAO.Remover(salvo.IDLeadProduto);
            foreach (var produto in produtos)
            {
                if (produto.IDLeadProduto <= 0)
                    produto.IDLeadProduto = DralaTraController.Instance.GetNextID("LEADPRODUTO", "", null, TransactionDB);
                produto.IDLead = _Lead.IDLead;
                produtoDAO.Salvar(produto);
            }

            var infoDAO = new LeadInformacoesAdicionaisDAO(TransactionDB);
            foreach (var info in _Lead.LeadInformacoesAdicionais ?? new List<LeadInformacoesAdicionais>())
            {
                if (info.IDLeadInformacoesAdicionais <= 0)
                    info.IDLeadInformacoesAdicionais = DralaTraController.Instance.GetNextID("LEADINFORMACOESADICIONAIS", "", null, TransactionDB);
                info.IDLead = _Lead.IDLead;
                infoDAO.Salvar(info);
            }
        }

        /// <summary>
        /// Converts the lead into a prospect (TipoConverter 1) or a partner: a partner is created
        /// from the conversion data and the lead is marked converted and linked to it. The lead's
        /// id is kept in ContainerConverterLead.IDUltimoLeadSalvo for the screen that follows.
        /// </summary>
        public async Task ConverterLead(long IDLead, ContainerConverterLead Converter)
        {
            var TransactionDB = TransacaoLead;
            var parceiro = new Parceiro
            {
                IDParceiro = DralaTraController.Instance.GetNextID("PARCEIRO", "", null, TransactionDB),
                nome = Converter.Nome,
                Descricao = Converter.Nome,
                HomePage = Converter.HomePage,
                Facebook = Converter.Facebook,
                Instagram = Converter.Instagram,
                Linkedin = Converter.Linkedin,
                // The screen marks a company 2; a partner stores it as 0.
                tipoPessoa = Converter.TipoPessoa == 1 ? 1 : 0,
                Prospect = Converter.TipoConverter == 1 ? 1 : 0,
                ativo = 1,
                DataCadastro = Contexto.Instance.DataHoraAtual,
                IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                IDUsuarioCriacao = Converter.IDUsuario ?? Contexto.Instance.IDUsuario
            };
            await new ParceiroDAO(TransactionDB).SaveChangesAsync(parceiro);
            LeadDAO.AtualizarStatusConverterLead(IDLead, parceiro.IDParceiro);
            ContainerConverterLead.IDUltimoLeadSalvo = IDLead;
        }
    }
}
