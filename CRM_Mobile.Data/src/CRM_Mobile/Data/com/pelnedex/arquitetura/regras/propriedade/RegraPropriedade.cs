/*
 * Stores GrupoUsina data for a property, either on a shared in-memory Propriedade or through the
 * property repository. ListaUsinas and BuscaGrupoUsina read straight from the repository.
 * SalvarGrupoUsina picks the path with emMemoria. The in-memory path only attaches the group to
 * the static propriedade. The persisted path inserts or updates the group row and then writes a
 * history row. Success is reported as a (bool, message) tuple.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.contracts.propriedade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.domain.propriedade;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.usina;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.propriedade
{
    public class RegraPropriedade
    {
        /// <summary>
        /// Shared by every caller of this class; the in-memory save writes into it, so its group
        /// stays there between calls.
        /// </summary>
        public static Propriedade propriedade = new Propriedade();

        /// <summary>
        /// All reads and writes in this class go through this one repository instance.
        /// </summary>
        private static IPropriedadeRepository repPropUsina = PropriedadeRepository.Instance;



        public static List<Usina> ListaUsinas()
        {
            return repPropUsina.findUsina();
        }

        public static GrupoUsina BuscaGrupoUsina(long IdPropriedade)
        {
            return repPropUsina.findGrupoUsina(IdPropriedade);
        }

        public static Tuple<bool, string> SalvarGrupoUsina(GrupoUsina grupoUsina, bool emMemoria = true, long? idPropriedade = null)
        {
            // With the default emMemoria of true nothing reaches the database and idPropriedade is
            // not used.
            if (emMemoria)
            {
                try
                {
                    propriedade.grupoUsina = grupoUsina;
                }
                catch (Exception exc)
                {
                    DCUtils.EnviaInsights(exc, "Erro no método SalvarGrupoUsina");
                    return new Tuple<bool, string>(false, exc.Message);
                }
            }
            else
            {
                // Starts as the existing id, so an update still supplies the id that the history
                // insert below uses.
                long? idPropriedadeGrupoUsina = grupoUsina.IdPropriedadeGrupoUsina;
                // -1 marks a group not yet stored; the id returned by the insert replaces the
                // local value. Every field read with .Value must be set, as must idPropriedade, or
                // InvalidOperationException is thrown. This branch has no try/catch, so the
                // exception reaches the caller.
                if (grupoUsina.IdPropriedadeGrupoUsina == -1)
                {
                    idPropriedadeGrupoUsina = repPropUsina.insertPropriedadeGrupoUsina(idPropriedade.Value, grupoUsina.IdGrupoUsina.Value, grupoUsina.Areatotal.Value, grupoUsina.AreaUsina.Value, grupoUsina.AreaFornecedoresCana.Value, grupoUsina.NumeroFornecedoresCana.Value, grupoUsina.MoagemAnual.Value, grupoUsina.ProducaoEtanol.Value, grupoUsina.ProducaoEtanolAnidro, grupoUsina.ProducaoEtanolHidratado, grupoUsina.ProducaoAcucar.Value, grupoUsina.ProducaoAcucarTon, grupoUsina.GeracaoEnergia.Value, grupoUsina.GeracaoEnergiaKws);
                }
                else
                {
                    repPropUsina.updatePropriedadeGrupoUsina(grupoUsina.IdPropriedadeGrupoUsina.Value, grupoUsina.IdGrupoUsina.Value, grupoUsina.Areatotal.Value, grupoUsina.AreaUsina.Value, grupoUsina.AreaFornecedoresCana.Value, grupoUsina.NumeroFornecedoresCana.Value, grupoUsina.MoagemAnual.Value, grupoUsina.ProducaoEtanol.Value, grupoUsina.ProducaoEtanolAnidro, grupoUsina.ProducaoEtanolHidratado, grupoUsina.ProducaoAcucar.Value, grupoUsina.ProducaoAcucarTon, grupoUsina.GeracaoEnergia.Value, grupoUsina.GeracaoEnergiaKws);
                }

                // After an update the id is the one just used, so a history row is always written;
                // after an insert this depends on what the repository returned.
                if (idPropriedadeGrupoUsina != null)
                {
                    repPropUsina.insertPropriedadeGrupoUsinaHistorico(idPropriedadeGrupoUsina.Value, idPropriedade.Value, grupoUsina.IdGrupoUsina.Value, grupoUsina.Areatotal.Value, grupoUsina.AreaUsina.Value, grupoUsina.AreaFornecedoresCana.Value, grupoUsina.NumeroFornecedoresCana.Value, grupoUsina.MoagemAnual.Value, grupoUsina.ProducaoEtanol.Value, grupoUsina.ProducaoEtanolAnidro, grupoUsina.ProducaoEtanolHidratado, grupoUsina.ProducaoAcucar.Value, grupoUsina.ProducaoAcucarTon, grupoUsina.GeracaoEnergia.Value, grupoUsina.GeracaoEnergiaKws);
                }
            }
            return new Tuple<bool, string>(true, null);

        }
    }
}
