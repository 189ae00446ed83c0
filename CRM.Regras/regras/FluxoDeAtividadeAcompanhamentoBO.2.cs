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
        /// The follow-up flow with the dependencies asked for: its property, its season, its field.
        /// </summary>
        public async Task<FluxoDeAtividadeAcompanhamento> GetAsync(long IDFluxoDeAtividadeAcompanhamento, bool CarregaPropriedade, bool CarregaSafra, bool CarregaTalhaoFisico)
        {
            var Fluxo = await FluxoDeAtividadeAcompanhamentoDAO.GetAsync(IDFluxoDeAtividadeAcompanhamento);
            if (Fluxo == null)
                return null;
            if (CarregaPropriedade && Fluxo.IDPropriedade != null)
                Fluxo.PropriedadeEntidade = new PropriedadeDAO(TransactionDB, Controller).Get(Fluxo.IDPropriedade.Value);
            if (CarregaSafra && Fluxo.IDSafra != null)
                Fluxo.SafraEntidade = new SafraDAO(TransactionDB, Controller).Get(Fluxo.IDSafra.Value, false);
            if (CarregaTalhaoFisico && Fluxo.IDTalhaoFisico != null)
                Fluxo.TalhaofisicoEntidade = new TalhaoFisicoDAO(TransactionDB, Controller).Get(Fluxo.IDTalhaoFisico.Value);
            return Fluxo;
        }
    }
}
