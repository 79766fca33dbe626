using System;

namespace NAVDefSetup
{
    /// <summary>
    ///  WMIに関する独自例外クラス
    /// </summary>
    public class WMIException : System.Exception
    {
        //コンストラクタ１
        public WMIException() : base(){
        }

        //メッセージを指定するコンストラクタ
        public WMIException(string message)
            : base(message){
        }
    }
}
