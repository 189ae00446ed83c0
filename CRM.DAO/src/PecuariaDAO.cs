/*
 * Lists REBANHOLEITEIRO herd rows recorded in inspections on the properties linked to a partner's
 * locations, one Pecuaria per herd row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PecuariaDAO : AbstractDAO<Pecuaria>
    {
        public PecuariaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The join path runs from inspection to herd row to property link, then to its property,
        /// its location and the location's partner. Every join is inner, so a herd row with no
        /// matching breed, category, property or location is not returned.
        /// </summary>
        public List<Pecuaria> GetListaPecuaria(long? IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The aliases are the names the result columns carry. The RACA description comes
                // back as ESPECIE and the CATEGORIAANIMAL description as RACA. NUMEROANIMAIS
                // becomes NUMERODEANIMAIS, and the inspection's PESOUNIDADEANIMAL becomes PESO.
                oSQL.SQL = @"SELECT REBANHOLEITEIRO.DATALEVANTAMENTO AS DATALEVANTAMENTO,
                                     PROPRIEDADE.DESCRICAO AS PROPRIEDADEDESCRICAO,
                                     REBANHOLEITEIRO.IDRACA AS IDRACA,
                                     REBANHOLEITEIRO.IDCATEGORIAANIMAL AS IDCATEGORIAANIMAL,
                                     RACA.DESCRICAO AS ESPECIE,
                                     CATEGORIAANIMAL.DESCRICAO AS RACA,
                                     REBANHOLEITEIRO.NUMEROANIMAIS AS NUMERODEANIMAIS,
                                     VISTORIAREBANHOLEITEIRO.PESOUNIDADEANIMAL AS PESO
                                FROM VISTORIAREBANHOLEITEIRO
                                INNER JOIN REBANHOLEITEIRO ON VISTORIAREBANHOLEITEIRO.IDVISTORIAREBANHOLEITEIRO = REBANHOLEITEIRO.IDVISTORIAREBANHOLEITEIRO
                                INNER JOIN VINCULOIMOBILIARIO ON VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = VISTORIAREBANHOLEITEIRO.IDVINCULOIMOBILIARIO
                                INNER JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE
                                INNER JOIN LOCAL ON LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL
                                INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = LOCAL.IDPARCEIRO
                                INNER JOIN RACA ON RACA.IDRACA = REBANHOLEITEIRO.IDRACA
                                INNER JOIN CATEGORIAANIMAL ON CATEGORIAANIMAL.IDCATEGORIAANIMAL = REBANHOLEITEIRO.IDCATEGORIAANIMAL
                                WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<Pecuaria>();
            }
        }
    }
}
