using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    /// <summary>
    /// Dairy herd inspections (VISTORIAREBANHOLEITEIRO) made in a visit on one property link, with
    /// the herd totals of their groups.
    /// </summary>
    public class VistoriaRebanhoLeiteiroRepository : Repository
    {
        private static VistoriaRebanhoLeiteiroRepository _Instance;
        public static VistoriaRebanhoLeiteiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VistoriaRebanhoLeiteiroRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// PLANTEL counts every animal of the inspection's groups, PLANTEL_LACTANTES the lactating
        /// ones and PLANTEL_ANIMAIS the rest.
        /// </summary>
        private const string SQL_VISTORIA = @"SELECT V.*,
                                                     VI.IDPROPRIEDADE, P.DESCRICAO AS DESCRICAO_PROPRIEDADE,
                                                     TA.DESCRICAO AS DESCRICAO_TIPOANIMAL, SP.DESCRICAO AS DESCRICAO_SISTEMAPRODUCAO,
                                                     COALESCE((SELECT SUM(R.NUMEROANIMAIS) FROM REBANHOLEITEIRO R
                                                                WHERE R.IDVISTORIAREBANHOLEITEIRO = V.IDVISTORIAREBANHOLEITEIRO), 0) AS PLANTEL,
                                                     COALESCE((SELECT SUM(RL.NUMEROANIMAIS) FROM REBANHOLACTANTES RL
                                                                INNER JOIN REBANHOLEITEIRO R ON R.IDREBANHOLEITEIRO = RL.IDREBANHOLEITEIRO
                                                                WHERE R.IDVISTORIAREBANHOLEITEIRO = V.IDVISTORIAREBANHOLEITEIRO), 0) AS PLANTEL_LACTANTES,
                                                     COALESCE((SELECT SUM(R.NUMEROANIMAIS) FROM REBANHOLEITEIRO R
                                                                WHERE R.IDVISTORIAREBANHOLEITEIRO = V.IDVISTORIAREBANHOLEITEIRO), 0)
                                                   - COALESCE((SELECT SUM(RL.NUMEROANIMAIS) FROM REBANHOLACTANTES RL
                                                                INNER JOIN REBANHOLEITEIRO R ON R.IDREBANHOLEITEIRO = RL.IDREBANHOLEITEIRO
                                                                WHERE R.IDVISTORIAREBANHOLEITEIRO = V.IDVISTORIAREBANHOLEITEIRO), 0) AS PLANTEL_ANIMAIS
                                                FROM VISTORIAREBANHOLEITEIRO V
                                                LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
                                                LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                                LEFT JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = V.IDTIPOANIMAL
                                                LEFT JOIN SISTEMAPRODUCAO SP ON SP.IDSISTEMAPRODUCAO = V.IDSISTEMAPRODUCAO ";

        public VistoriaRebanhoLeiteiro GetPorID(long IDVistoriaRebanhoLeiteiro)
        {
            return Select<VistoriaRebanhoLeiteiro>(SQL_VISTORIA + " WHERE V.IDVISTORIAREBANHOLEITEIRO = ?", new object[] { IDVistoriaRebanhoLeiteiro })?.FirstOrDefault();
        }

        public List<VistoriaRebanhoLeiteiro> GetPorIDAtendimento(long idAtendimento)
        {
            return Select<VistoriaRebanhoLeiteiro>(SQL_VISTORIA + " WHERE V.IDATENDIMENTO = ? ORDER BY V.DATACADASTRO", new object[] { idAtendimento }) ?? new List<VistoriaRebanhoLeiteiro>();
        }

        /// <summary>
        /// The inspections made on the property for the animal type.
        /// </summary>
        public List<VistoriaRebanhoLeiteiro> GetPorPropriedadeETipoAnimal(long idPropriedade, long IDTipoAnimal)
        {
            return Select<VistoriaRebanhoLeiteiro>(SQL_VISTORIA + " WHERE VI.IDPROPRIEDADE = ? AND V.IDTIPOANIMAL = ? ORDER BY V.DATACADASTRO DESC",
                                                   new object[] { idPropriedade, IDTipoAnimal }) ?? new List<VistoriaRebanhoLeiteiro>();
        }

        private const string SQL_POR_PARCEIRO = SQL_VISTORIA + @" INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = V.IDATENDIMENTO
                                                                  WHERE A.IDPARCEIRO = ?
                                                                    AND (? IS NULL OR VI.IDPROPRIEDADE = ?)
                                                                  ORDER BY V.DATACADASTRO DESC";

        /// <summary>
        /// The partner's inspections, newest first; with idPropriedade, only those of that property.
        /// </summary>
        public List<VistoriaRebanhoLeiteiro> GetPorIDParceiro(long idParceiro, long? idPropriedade = null)
        {
            return Select<VistoriaRebanhoLeiteiro>(SQL_POR_PARCEIRO, new object[] { idParceiro, idPropriedade, idPropriedade }) ?? new List<VistoriaRebanhoLeiteiro>();
        }

        public async Task<List<VistoriaRebanhoLeiteiro>> GetPorIDParceiroAsync(long idParceiro, long? idPropriedade = null)
        {
            return await SelectAsync<VistoriaRebanhoLeiteiro>(SQL_POR_PARCEIRO, new object[] { idParceiro, idPropriedade, idPropriedade }) ?? new List<VistoriaRebanhoLeiteiro>();
        }

        /// <summary>
        /// Inserts the inspection when no row has its id yet (taking a new id when it has none)
        /// and updates it otherwise; the change date is set to now.
        /// </summary>
        public bool Salvar(VistoriaRebanhoLeiteiro vistoria)
        {
            bool inserir = vistoria.IDVistoriaRebanhoLeiteiro <= 0
                        || ExecuteScalar<int>("SELECT COUNT(*) FROM VISTORIAREBANHOLEITEIRO WHERE IDVISTORIAREBANHOLEITEIRO = ?", new object[] { vistoria.IDVistoriaRebanhoLeiteiro }) == 0;
            vistoria.DataAlteracao = DateTime.Now;

            if (inserir)
            {
                if (vistoria.IDVistoriaRebanhoLeiteiro <= 0)
                {
                    vistoria.IDVistoriaRebanhoLeiteiro = DralaTra.getInstance().getNextID("VISTORIAREBANHOLEITEIRO");
                }
                if (vistoria.DataCadastro == default(DateTime))
                {
                    vistoria.DataCadastro = DateTime.Now;
                }
                return Insert(@"INSERT INTO VISTORIAREBANHOLEITEIRO (IDVISTORIAREBANHOLEITEIRO, IDATENDIMENTO, IDSISTEMAPRODUCAO, IDVINCULOIMOBILIARIO,
                                                                     PESOUNIDADEANIMAL, DATACADASTRO, DATAALTERACAO, IDTIPOANIMAL)
                                VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                              new object[] { vistoria.IDVistoriaRebanhoLeiteiro, vistoria.IDAtendimento, vistoria.IDSistemaProducao, vistoria.IDVinculoImobiliario,
                                             vistoria.PesoUnidadeAnimal, vistoria.DataCadastro, vistoria.DataAlteracao, vistoria.IDTipoAnimal }) == 1;
            }

            return Execute(@"UPDATE VISTORIAREBANHOLEITEIRO
                                SET IDATENDIMENTO = ?, IDSISTEMAPRODUCAO = ?, IDVINCULOIMOBILIARIO = ?, PESOUNIDADEANIMAL = ?,
                                    DATAALTERACAO = ?, IDTIPOANIMAL = ?
                              WHERE IDVISTORIAREBANHOLEITEIRO = ?",
                           new object[] { vistoria.IDAtendimento, vistoria.IDSistemaProducao, vistoria.IDVinculoImobiliario, vistoria.PesoUnidadeAnimal,
                                          vistoria.DataAlteracao, vistoria.IDTipoAnimal, vistoria.IDVistoriaRebanhoLeiteiro }) == 1;
        }

        /// <summary>
        /// Deletes the inspection with its herd groups and their lactating rows, all or none.
        /// </summary>
        public bool Excluir(long IDVistoriaRebanhoLeiteiro)
        {
            BeginTransaction();
            try
            {
                Execute(@"DELETE FROM REBANHOLACTANTES WHERE IDREBANHOLEITEIRO IN
                              (SELECT IDREBANHOLEITEIRO FROM REBANHOLEITEIRO WHERE IDVISTORIAREBANHOLEITEIRO = ?)", IDVistoriaRebanhoLeiteiro);
                Execute("DELETE FROM REBANHOLEITEIRO WHERE IDVISTORIAREBANHOLEITEIRO = ?", IDVistoriaRebanhoLeiteiro);
                if (Delete("VISTORIAREBANHOLEITEIRO", IDVistoriaRebanhoLeiteiro) != 1)
                {
                    Rollback();
                    return false;
                }
                Commit();
                return true;
            }
            catch (Exception ex)
            {
                Rollback();
                DCUtils.EnviaInsights(ex, "Excluir(long IDVistoriaRebanhoLeiteiro)", null, null);
                return false;
            }
        }

        /// <summary>
        /// The weight of one animal unit set on the inspection; 0 when none is set.
        /// </summary>
        public decimal? findPesoUnidadeAnimal(long IDVistoriaRebanhoLeiteiro)
        {
            return ExecuteScalar<decimal>("SELECT COALESCE(PESOUNIDADEANIMAL, 0) FROM VISTORIAREBANHOLEITEIRO WHERE IDVISTORIAREBANHOLEITEIRO = ?",
                                          new object[] { IDVistoriaRebanhoLeiteiro });
        }
    }
}
