/*
 * Stores, removes and reads machine image records in the MAQUINAIMAGEM table through the base
 * Repository<MaquinaImagem> helpers. Salvar chooses between insert and update from the record's
 * id: zero means a new record, which first gets an id from DralaTra's getNextID for the table.
 * Both read methods join CATEGORIADOCUMENTOS so each image carries its category description. A
 * single lazily created instance is exposed through Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.maquinaimagem;
using com.pelnedex.crm.domain.maquinaimagem;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.maquinaimagem
{
    public class MaquinaImagemRepository : Repository<MaquinaImagem>, IMaquinaImagemRepository
    {
        public static MaquinaImagemRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new MaquinaImagemRepository();
                return _Instance;
            }
        }
        private static MaquinaImagemRepository _Instance;

        /// <summary>
        /// Returns true when the insert or update affects at least one row; on insert, the new id
        /// is written back into maquinaImagem, so the caller holds it after the call.
        /// </summary>
        public bool Salvar(MaquinaImagem maquinaImagem)
        {
            DCTipoOperacao oper = DCTipoOperacao.Alterar;

            // An id of zero marks an unsaved record; any other value is treated as existing and
            // updated in place.
            if (maquinaImagem.idMaquinaImagem == 0)
            {
                oper = DCTipoOperacao.Incluir;

                maquinaImagem.idMaquinaImagem = DralaTra.getInstance().getNextID("MAQUINAIMAGEM");
            }

            List<Object> lstParams = new List<object>();
            switch (oper)
            {
                case DCTipoOperacao.Incluir:
                    // Parameters are positional, so this add order must match the column list of
                    // the INSERT: id, machine, image, name, observation, category, date.
                    lstParams.Add(maquinaImagem.idMaquinaImagem);
                    lstParams.Add(maquinaImagem.idMaquina);
                    lstParams.Add(maquinaImagem.imagem);
                    lstParams.Add(maquinaImagem.imagemNome);
                    lstParams.Add(maquinaImagem.observacao);
                    lstParams.Add(maquinaImagem.IDCategoriaDocumentos);
                    lstParams.Add(maquinaImagem.dataCadastro);
                    return (Insert(@"INSERT INTO MAQUINAIMAGEM (IDMAQUINAIMAGEM, IDMAQUINA, IMAGEM, IMAGEMNOME, OBSERVACAO,IDCATEGORIADOCUMENTOS, DATACADASTRO) 
                              	VALUES (?,?,?,?,?,?,?)", lstParams.ToArray(), true, true) > 0);
                case DCTipoOperacao.Alterar:
                    // The order follows the SET placeholders and then the WHERE id; IDMAQUINA and
                    // DATACADASTRO keep their stored values on update.
                    lstParams.Add(maquinaImagem.imagemNome);
                    lstParams.Add(maquinaImagem.imagem);
                    lstParams.Add(maquinaImagem.observacao);
                    lstParams.Add(maquinaImagem.IDCategoriaDocumentos);
                    lstParams.Add(maquinaImagem.idMaquinaImagem);

                    return (Execute(@"UPDATE MAQUINAIMAGEM 
                                        SET IMAGEMNOME = ?, 
											IMAGEM = ?,
											OBSERVACAO = ? ,
                                            IDCATEGORIADOCUMENTOS = ?
                                      WHERE IDMAQUINAIMAGEM = ?", lstParams.ToArray(), true) > 0);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false when no row has the given id.
        /// </summary>
        public bool Excluir(long ID)
        {
            return (Execute("DELETE FROM MAQUINAIMAGEM WHERE IDMAQUINAIMAGEM = ?",
                new object[] { ID }, true) > 0);
        }

        /// <summary>
        /// Lists every image of one machine, in no set order.
        /// </summary>
        public List<MaquinaImagem> GetMaquinaImagemsPorID(long IDMaquina)
        {
              // The LEFT JOIN keeps images whose category is missing or unmatched, and COALESCE
              // then gives the literal 'N\D' as the category text instead of null.
              return Select<MaquinaImagem>(@"SELECT 
																MI.IDMAQUINAIMAGEM AS IDMAQUINAIMAGEM,
							                                    MI.IDMAQUINA AS IDMAQUINA,
							                                    MI.IMAGEM AS IMAGEM,
							                                    MI.IMAGEMNOME AS IMAGEMNOME,
							                                    MI.OBSERVACAO AS OBSERVACAO,
                                                                MI.DATACADASTRO AS DATACADASTRO,
                                                                MI.IDCATEGORIADOCUMENTOS AS IDCATEGORIADOCUMENTOS,
                                                                COALESCE(CD.DESCRICAO,'N\D') AS CATEGORIADOCUMENTOS
							                                    FROM MAQUINAIMAGEM MI
                                                                LEFT JOIN CATEGORIADOCUMENTOS CD ON CD.IDCATEGORIADOCUMENTOS = MI.IDCATEGORIADOCUMENTOS
                                                                WHERE MI.IDMAQUINA = ?", new object[] { IDMaquina });
        }

        /// <summary>
        /// Returns null when no image has the id; the category handling matches
        /// GetMaquinaImagemsPorID.
        /// </summary>
        public MaquinaImagem GetPorID(long ID)
        {
            return Select<MaquinaImagem>(@"SELECT 
                                                                MI.IDMAQUINAIMAGEM AS IDMAQUINAIMAGEM,
							                                    MI.IDMAQUINA AS IDMAQUINA,
							                                    MI.IMAGEM AS IMAGEM,
							                                    MI.IMAGEMNOME AS IMAGEMNOME,
							                                    MI.OBSERVACAO AS OBSERVACAO,
                                                                MI.DATACADASTRO AS DATACADASTRO,
                                                                MI.IDCATEGORIADOCUMENTOS AS IDCATEGORIADOCUMENTOS,
                                                                COALESCE(CD.DESCRICAO,'N\D') AS CATEGORIADOCUMENTOS
                                                                FROM MAQUINAIMAGEM MI 
                                                                LEFT JOIN CATEGORIADOCUMENTOS CD ON CD.IDCATEGORIADOCUMENTOS = MI.IDCATEGORIADOCUMENTOS
                                                                WHERE IDMAQUINAIMAGEM = ?", new object[] { ID }).FirstOrDefault();
        }

    }
}
