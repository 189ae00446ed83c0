using System;
using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    public class OportunidadeAtividade
    {
        public string OportunidadeTipoAtividadeEntidade { get; set; }
        public long idoportunidadeTipoAtividade { get; set; }
    }
}
