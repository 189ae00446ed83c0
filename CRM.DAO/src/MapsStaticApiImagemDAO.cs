/*
 * Manages MAPSSTATICAPIIMAGEM, which stores images tied to an origin record by IDORIGEM and
 * TIPOORIGEMMAPA. It can delete images whose IDORIGEM is found in none of the origin tables. It
 * can also insert a new image with a raw INSERT when none is stored yet, and fetch the image for
 * an origin. Each operation opens its own query object on the base TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Linq;

namespace CRM.DAO.dao
{
    public class MapsStaticApiImagemDAO : AbstractDAO<MapsStaticApiImagem>
    {
        public MapsStaticApiImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Builds one LEFT JOIN and one IS NULL test for each TipoOrigemMapa value. An image is
        /// deleted only when its IDORIGEM matches a key in none of the origin tables;
        /// TIPOORIGEMMAPA is not part of the test. With two origin types the filter reads AND
        /// OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA IS NULL AND
        /// CAMPODEMONSTRATIVO.IDCAMPODEMONSTRATIVO IS NULL.
        /// </summary>
        public void DeletarImagensSemOrigem()
        {
            var oLista = DCUtils.GetListEnum<TipoOrigemMapa>(true).ToList();

            var strJoin = @" ";
            var strWhere = @" ";
            var entidadeOrigem = "";
            var chavePrimaria = "";

            foreach (var item in oLista)
            {
                // Each origin type must map to a table and its key column here. An enum value with
                // no case throws ArgumentException before any SQL is sent, so nothing is deleted.
                switch ((TipoOrigemMapa)Convert.ToInt32(item.Chave))
                {
                    case TipoOrigemMapa.OcorrenciaIdentificada:
                        entidadeOrigem = "OCORRENCIAIDENTIFICADA";
                        chavePrimaria = "IDOCORRENCIAIDENTIFICADA";
                        break;
                    case TipoOrigemMapa.CampoDemonstrativo:
                        entidadeOrigem = "CAMPODEMONSTRATIVO";
                        chavePrimaria = "IDCAMPODEMONSTRATIVO";
                        break;
                    case TipoOrigemMapa.Propriedade:
                        entidadeOrigem = "PROPRIEDADE";
                        chavePrimaria = "IDPROPRIEDADE";
                        break;
                    case TipoOrigemMapa.AreaTransito:
                        entidadeOrigem = "CROQUIAREA";
                        chavePrimaria = "IDCROQUIAREA";
                        break;
                    default:
                        throw new ArgumentException("Implementar Origem");
                }

                strJoin += $@" LEFT JOIN {entidadeOrigem} ON {entidadeOrigem}.{chavePrimaria} = IMAGEM.IDORIGEM ";
                strWhere += $@" AND {entidadeOrigem}.{chavePrimaria} IS NULL ";
            }


            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The joins and IS NULL tests built above refer to the inner alias IMAGEM, so that
                // alias must match them; the outer DELETE uses its own alias, IMG.
                oSQL.SQL = $@"
                             DELETE FROM MAPSSTATICAPIIMAGEM IMG
                             WHERE IMG.IDMAPSSTATICAPIIMAGEM IN (
 				                                                    SELECT IDMAPSSTATICAPIIMAGEM FROM MAPSSTATICAPIIMAGEM IMAGEM
 				                                                    {strJoin}
 				                                                    WHERE 1 = 1 
 				                                                    {strWhere}
 				                                                )
                            ";

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Inserts only when GetGenericExists finds no stored row, and an existing image is left
        /// untouched rather than updated. The ID is read from the entity, so IdMapsStaticApiImagem
        /// must be set before the call. Unlike the reads, this query object is opened with false as
        /// its second argument.
        /// </summary>
        public void SalvarSemLog(MapsStaticApiImagem mapaPorOrigem)
        {
            if (!GetGenericExists(mapaPorOrigem))
            {
                using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false, false))
                {
                    oSQL.SQL = $@"
                                INSERT INTO MAPSSTATICAPIIMAGEM(
                                    IDMAPSSTATICAPIIMAGEM, 
                                    IDORIGEM, 
                                    TIPOORIGEMMAPA, 
                                    HASHURL, 
                                    IMAGEM) 
                                    VALUES(
                                    @IDMAPSSTATICAPIIMAGEM, 
                                    @IDORIGEM, 
                                    @TIPOORIGEMMAPA, 
                                    @HASHURL, 
                                    @IMAGEM)";

                    oSQL.ParamByName["IDMAPSSTATICAPIIMAGEM"] = mapaPorOrigem.IdMapsStaticApiImagem;
                    oSQL.ParamByName["IDORIGEM"] = mapaPorOrigem.IdOrigem;
                    oSQL.ParamByName["TIPOORIGEMMAPA"] = mapaPorOrigem.TipoOrigemMapa;
                    oSQL.ParamByName["HASHURL"] = mapaPorOrigem.HashUrl;
                    oSQL.ParamByName["IMAGEM"] = mapaPorOrigem.Imagem;

                    oSQL.ExecSQL();
                }
            }
        }

        /// <summary>
        /// Returns the first image stored for the given origin ID and type. It reads the columns by
        /// name instead of through GetStringPersistableAttributes, and binds the type as its int
        /// value.
        /// </summary>
        public MapsStaticApiImagem GetByOrigem(long IdOrigem, TipoOrigemMapa tipoOrigemMapa)
        {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"
                             SELECT
	                            IDMAPSSTATICAPIIMAGEM,
	                            IDORIGEM,
	                            TIPOORIGEMMAPA,
	                            HASHURL,
	                            IMAGEM
                             FROM MAPSSTATICAPIIMAGEM 
	                            WHERE TIPOORIGEMMAPA = @TIPOORIGEMMAPA
	                            AND IDORIGEM = @IDORIGEM 
                            ";

                oSQL.ParamByName["TIPOORIGEMMAPA"] = (int)tipoOrigemMapa;
                oSQL.ParamByName["IDORIGEM"] = IdOrigem;

                return oSQL.OpenFirstOrDefault<MapsStaticApiImagem>();
            }

        }
    }
}
