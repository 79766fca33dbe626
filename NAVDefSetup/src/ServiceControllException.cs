using System;

namespace NAVDefSetup
{
    /// <summary>
    ///  サービス操作に関する独自例外クラス
    /// </summary>
    public class ServiceControllException : System.Exception
    {
        //コンストラクタ
        public ServiceControllException()
            : base("NAVDefUpdateService の開始または停止ができませんでした。"){
        }
    }
}
