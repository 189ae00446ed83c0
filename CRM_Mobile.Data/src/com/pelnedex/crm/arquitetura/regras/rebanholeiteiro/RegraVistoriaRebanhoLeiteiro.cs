/*
 * Thin rule layer over VistoriaRebanhoLeiteiroRepository that wraps get, save and delete in the
 * same value/flag/message tuples as the herd rule classes. Exceptions are reported through
 * DCUtils.EnviaInsights rather than escaping to the caller.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;

namespace com.pelnedex.crm.arquitetura.regras.rebanholeiteiro
{
    public class RegraVistoriaRebanhoLeiteiro
    {
        private static VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO = VistoriaRebanhoLeiteiroRepository.Instance;
        public static Tuple<VistoriaRebanhoLeiteiro, bool, string> GetPorID(long IDVistoriaRebanhoLeiteiro)
        {
            try
            {
                var vistoriaRebanhoLeiteiro = vistoriaRebanhoLeiteiroDAO.GetPorID(IDVistoriaRebanhoLeiteiro);
                // A null result yields a false flag and "Registro não encontrado", with Item1 left
                // null.
                return new Tuple<VistoriaRebanhoLeiteiro, bool, string>(vistoriaRebanhoLeiteiro, vistoriaRebanhoLeiteiro != null, vistoriaRebanhoLeiteiro != null ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                // Any repository exception is reported, then returned as (null, false, message).
                DCUtils.EnviaInsights(ex, "Erro no método GetPorID de VistoriaRebanhoLeiteiroRepository");
                return new Tuple<VistoriaRebanhoLeiteiro, bool, string>(null, false, ex.Message);
            }
        }

        public static Tuple<bool, string> SalvarOuAtualizar(VistoriaRebanhoLeiteiro vistoriaRebanhoLeiteiro)
        {
            try
            {
                // No count checks run here, unlike the herd rules. Success is reported whenever
                // Salvar returns without throwing.
                vistoriaRebanhoLeiteiroDAO.Salvar(vistoriaRebanhoLeiteiro);

                return new Tuple<bool, string>(true, null);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        public static Tuple<bool, string> Excluir(long IDVistoriaRebanhoLeiteiro)
        {
            try
            {
                // The repository's boolean alone decides the flag; a false is reported as
                // "Registro não encontrado" without a separate lookup.
                var retorno = vistoriaRebanhoLeiteiroDAO.Excluir(IDVistoriaRebanhoLeiteiro);
                return new Tuple<bool, string>(retorno, retorno ? null : "Registro não encontrado");
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir de VistoriaRebanhoLeiteiroRepository");
                return new Tuple<bool, string>(false, ex.Message);
            }
        }
    }

}
