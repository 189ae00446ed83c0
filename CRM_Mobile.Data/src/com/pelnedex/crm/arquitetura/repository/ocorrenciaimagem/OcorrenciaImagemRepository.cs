/*
 * Stores and deletes image records attached to an occurrence in the OCORRENCIAIMAGEM table through
 * one shared repository instance. Salvar decides between insert and update from the id sentinel.
 * It fills positional parameters in the same order as the SQL placeholders and runs them through
 * the inherited Execute.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.ocorrenciaimagem;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.ocorrenciaimagem
{
   public class OcorrenciaImagemRepository : Repository 
    {
        private static OcorrenciaImagemRepository _Instance;

        /// <summary>
        /// Created lazily on first access and reused for every later call.
        /// </summary>
        public static OcorrenciaImagemRepository Instance 
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new OcorrenciaImagemRepository();
                }

                return _Instance;
            }
        }

        #region Excluir
        public bool Excluir(long id)
        {
            // Succeeds only when exactly one row was affected, so a result of zero or several rows
            // returns false.
            return Delete("OCORRENCIAIMAGEM", id, true) == 1;
        }
        #endregion
        #region Salvar
        public bool Salvar(OcorrenciaImagem ocorrenciaImagem)
        {
            List<Object> arParameters = new List<Object>();
            string sql = null;
            // The insert branch assigns a new id before executing, so the old id is kept to roll
            // the object back if the save fails.
            var idAnterior = ocorrenciaImagem.idOcorrenciaImagem;

            // An id of -1 marks an image that is not yet stored, so it is inserted; any other
            // value updates the existing row.
            if (ocorrenciaImagem.idOcorrenciaImagem == -1)
            {
                sql = string.Format("INSERT INTO OCORRENCIAIMAGEM (" +
                                                           "IDOCORRENCIAIMAGEM," +
                                                           "IDOCORRENCIAIDENTIFICADA," +
                                                           "IMAGEM, " +
                                                           "IMAGEMNOME)" +
                                               "VALUES (?,?,?,?)");

                // The new id is written to the object before the insert. A successful save then
                // leaves the stored key on the caller's object, and descricao is stored in
                // IMAGEMNOME.
                var novoId = DralaTra.getInstance().getNextID("OCORRENCIAIMAGEM");
                arParameters.Add(novoId);
                ocorrenciaImagem.idOcorrenciaImagem = novoId;
                arParameters.Add(ocorrenciaImagem.idOcorrencia);
                arParameters.Add(ocorrenciaImagem.imagem);
                arParameters.Add(ocorrenciaImagem.descricao);
            }
            else
            {
                // An update changes only the image content and leaves the occurrence link and the
                // name as stored.
                sql = string.Format("UPDATE OCORRENCIAIMAGEM\r\n" +
                                       "SET IMAGEM = ?\r\nWHERE " +
                                           "IDOCORRENCIAIMAGEM = ?");

                arParameters.Add(ocorrenciaImagem.imagem);
                arParameters.Add(ocorrenciaImagem.idOcorrenciaImagem);
            }

            bool salvo = false;
            try
            {
                salvo = Execute(sql, arParameters.ToArray(), true) > 0;
            }
            finally
            {
                // This also runs when Execute throws, so a failed insert restores the original -1
                // and the exception still propagates.
                if (!salvo)
                {
                    ocorrenciaImagem.idOcorrenciaImagem = idAnterior;
                }
            }
            return salvo;
        }
        #endregion
    }
}
