using System;
using System.Collections.Generic;

namespace CRM.Entidades.entidades
{
    public class Entrega
    {
        public string CidadeEntidade { get; set; }
        public string ParceiroEntidade { get; set; }
        public string UnidadeFederativaEntidade { get; set; }
    }
}
