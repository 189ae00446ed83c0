using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class FluxoDeAtividadeAcompanhamentoBO
    {
        /// <summary>
        /// The follow-up flow; with CarregaDependencias also its property, season and field.
        /// </summary>
        public FluxoDeAtividadeAcompanhamento Get(long IDFluxoDeAtividadeAcompanhamento, bool CarregaDependencias)
        {
            var Fluxo = FluxoDeAtividadeAcompanhamentoDAO.Get(IDFluxoDeAtividadeAcompanhamento);
            if (CarregaDependencias && Fluxo != null)
                CarregaDependenciasFluxo(Fluxo);
            return Fluxo;
        }

        public async Task<FluxoDeAtividadeAcompanhamento> GetAsync(long IDFluxoDeAtividadeAcompanhamento, bool CarregaDependencias)
        {
            var Fluxo = await FluxoDeAtividadeAcompanhamentoDAO.GetAsync(IDFluxoDeAtividadeAcompanhamento);
            if (CarregaDependencias && Fluxo != null)
                CarregaDependenciasFluxo(Fluxo);
            return Fluxo;
        }

        private void CarregaDependenciasFluxo(FluxoDeAtividadeAcompanhamento Fluxo)
        {
            if (Fluxo.IDPropriedade != null)
                Fluxo.PropriedadeEntidade = new PropriedadeDAO(TransactionDB, Controller).Get(Fluxo.IDPropriedade.Value);
            if (Fluxo.IDSafra != null)
                Fluxo.SafraEntidade = new SafraDAO(TransactionDB, Controller).Get(Fluxo.IDSafra.Value, false);
            if (Fluxo.IDTalhaoFisico != null)
                Fluxo.TalhaofisicoEntidade = new TalhaoFisicoDAO(TransactionDB, Controller).Get(Fluxo.IDTalhaoFisico.Value);
        }
    
        /// <summary>
        /// The follow-up flow with the parts the caller asks for: its property, its season (with
        /// the season's crop) and its field.
        /// </summary>
        public async Task<FluxoDeAtividadeAcompanhamento> GetAsync(long IDFluxoDeAtividadeAcompanhamento, bool CarregaPropriedade, bool CarregaSafra, bool CarregaTalhaoFisico)
        {
            var Fluxo = await FluxoDeAtividadeAcompanhamentoDAO.GetAsync(IDFluxoDeAtividadeAcompanhamento);
            if (Fluxo == null)
                return Fluxo;
            if (CarregaPropriedade && Fluxo.IDPropriedade != null)
                Fluxo.PropriedadeEntidade = new PropriedadeDAO(TransactionDB, Controller).Get(Fluxo.IDPropriedade.Value);
            if (CarregaSafra && Fluxo.IDSafra != null)
            {
                Fluxo.SafraEntidade = await new SafraDAO(TransactionDB, Controller).GetAsync(Fluxo.IDSafra.Value);
                if (Fluxo.SafraEntidade != null)
                    Fluxo.SafraEntidade.CulturaEntidade = await new CulturaDAO(TransactionDB, Controller).GetAsync(Fluxo.SafraEntidade.IDCultura);
            }
            if (CarregaTalhaoFisico && Fluxo.IDTalhaoFisico != null)
                Fluxo.TalhaofisicoEntidade = await new TalhaoFisicoDAO(TransactionDB, Controller).GetAsync(Fluxo.IDTalhaoFisico.Value);
            return Fluxo;
        }
    
        /// <summary>
        /// Saves the follow-up; a new one (id 0 or -1) takes the next id first.
        /// </summary>
        public async Task SalvarAsync(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
        {
            if (FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividadeAcompanhamento <= 0)
                FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividadeAcompanhamento = (Controller ?? DralaTraController.Instance).GetNextID("FLUXODEATIVIDADEACOMPANHAMENTO", "", null, TransactionDB);
            await FluxoDeAtividadeAcompanhamentoDAO.SalvarAsync(FluxoDeAtividadeAcompanhamento);
        }
    }
}
