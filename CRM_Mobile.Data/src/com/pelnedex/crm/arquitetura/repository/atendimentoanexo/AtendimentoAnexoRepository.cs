/*
 * Provides the singleton repository for service attachments that meets the
 * IAtendimentoAnexoRepository contract. Its delete, save, delete-by-ID, list and get-by-ID
 * operations all throw NotSupportedException, so nothing is read or written through this class.
 * Callers reach it through Instance, which creates the object on first use and returns that same
 * object afterwards.
 */
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.atendimentoanexo
{
    public class AtendimentoAnexoRepository : Repository, contracts.atendimentoanexo.IAtendimentoAnexoRepository
    {
        private static AtendimentoAnexoRepository _Instance;

        public static AtendimentoAnexoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AtendimentoAnexoRepository();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Throws without touching the database, as the other four operations below also do.
        /// </summary>
        public int deleteAtendimentoAnexo(long idAtendimento)
        {
            throw new NotSupportedException();
        }

        public bool Salvar(domain.atendimentoanexo.AtendimentoAnexo entity)
        {
            throw new NotSupportedException();
        }

        public bool Excluir(long ID)
        {
            throw new NotSupportedException();
        }

        public List<domain.atendimentoanexo.AtendimentoAnexo> Select()
        {
            throw new NotSupportedException();
        }

        public domain.atendimentoanexo.AtendimentoAnexo GetPorID(long ID)
        {
            throw new NotSupportedException();
        }
    }
}
