// スタンドイン: プロセス間で共有される名前付きミューテックスの代わりです。
// Mono の名前付き Mutex は同じプロセスの中でしか共有されないため、Windows 以外のビルドで
// System.Threading.Mutex の代わりに NAVDefSetup へ組み込まれ、２重起動チェックに使われます。
// <一時フォルダ>/<名前>.mutex のファイルロック（プロセス間で有効）で排他します。Main が呼ぶメンバーだけを持ちます。
using System;
using System.IO;

namespace System.Threading
{
    /// <summary>
    /// initiallyOwned is ignored; System.Threading.Mutex passed true takes ownership when it
    /// creates the mutex.
    /// </summary>
    internal class Mutex
    {
        private FileStream m_objLockFile;

        public Mutex(bool initiallyOwned, string name)
        {
            this.m_objLockFile = new FileStream(Path.Combine(Path.GetTempPath(), name + ".mutex"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        // 他のプロセスが所有していなければ所有して true を返す（待たない）
        public bool WaitOne(int millisecondsTimeout, bool exitContext)
        {
            try
            {
                this.m_objLockFile.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void ReleaseMutex()
        {
            this.m_objLockFile.Unlock(0, 1);
        }

        public void Close()
        {
            this.m_objLockFile.Close();
        }
    }
}
