using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Used-machine evaluations (AVALIACAOMAQUINAAPLICADA): reading one with what its screens show,
    /// and whether its technical evaluation must go through approval.
    /// </summary>
    public class AvaliacaoMaquinaAplicadaBO
    {
        private readonly AvaliacaoMaquinaAplicadaDAO AvaliacaoMaquinaAplicadaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public AvaliacaoMaquinaAplicadaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            AvaliacaoMaquinaAplicadaDAO = new AvaliacaoMaquinaAplicadaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The evaluation; with CarregarDependencias also its configurator, machine (with its
        /// product), requesting user, partner, branch and technical evaluation.
        /// </summary>
        public async Task<AvaliacaoMaquinaAplicada> GetAsync(long IDAvaliacaoMaquinaAplicada, bool CarregarDependencias = false)
        {
            var avaliacao = await AvaliacaoMaquinaAplicadaDAO.GetGenericAsync(IDAvaliacaoMaquinaAplicada);
            if (avaliacao == null || !CarregarDependencias)
                return avaliacao;
            avaliacao.ConfiguradorAvaliacaoEntidade = await new ConfiguradorAvaliacaoDAO(TransactionDB, Controller).GetGenericAsync(avaliacao.IDConfiguradorAvaliacao);
            avaliacao.MaquinaEntidade = await new MaquinaDAO(TransactionDB, Controller).GetAsync(avaliacao.IDMaquina);
            if (avaliacao.MaquinaEntidade?.IDProduto != null)
                avaliacao.MaquinaEntidade.ProdutoEntidade = await new ProdutoDAO(TransactionDB, Controller).GetGenericAsync(avaliacao.MaquinaEntidade.IDProduto.Value);
            avaliacao.UsuarioEntidade = await new UsuarioDAO(TransactionDB, Controller).GetAsync(avaliacao.IDUsuarioCadastro);
            avaliacao.Parceiro = new ParceiroDAO(TransactionDB, Controller).GetPorID(avaliacao.IDParceiro, true);
            avaliacao.Filial = await new FilialBO(TransactionDB, Controller).GetAsync(avaliacao.IDFilial, false);
            avaliacao.AvaliacaoTecnicaAplicada = await new AvaliacaoTecnicaAplicadaDAO(TransactionDB, Controller).GetAsync(IDAvaliacaoMaquinaAplicada);
            return avaliacao;
        }

        /// <summary>
        /// A technical evaluation needs approval when its configurator names a technical approval
        /// rule that has stages, and no approver has signed the evaluation off yet.
        /// </summary>
        public async Task<bool> VerficarNecessidadeAprovacaoAvaliacaoTecnicaAsync(AvaliacaoTecnicaAplicada AvaliacaoTecnicaAplicada)
        {
            if (AvaliacaoTecnicaAplicada?.IDAvaliacaoMaquinaAplicada == null)
                return false;
            var avaliacao = await AvaliacaoMaquinaAplicadaDAO.GetGenericAsync(AvaliacaoTecnicaAplicada.IDAvaliacaoMaquinaAplicada.Value);
            if (avaliacao == null)
                return false;
            var configurador = await new ConfiguradorAvaliacaoDAO(TransactionDB, Controller).GetGenericAsync(avaliacao.IDConfiguradorAvaliacao);
            if (configurador == null || configurador.IDRegraAprovacaoTecnica <= 0)
                return false;
            var etapas = await new RegraEtapaDAO(TransactionDB, Controller).GetListRegraEtapaAsync(configurador.IDRegraAprovacaoTecnica);
            if (etapas == null || !etapas.Any())
                return false;
            return new AvaliacaoMaquinaAplicadaBloqueioEtapaDAO(TransactionDB, Controller).GetAprovador(avaliacao.IDAvaliacaoMaquinaAplicada) == null;
        }
    }
}
