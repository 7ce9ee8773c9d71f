using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.AccessControl;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// ファイルアクセス（元プログラムで同時アクセスした場合のエラー回避用）
    /// </summary>
    internal class ExclusiveFileAccessor
    {
        public static readonly ExclusiveFileAccessor Instance = new ExclusiveFileAccessor();

        /// <summary>
        /// Paths are compared ignoring case, so two spellings of one file share a single lock
        /// object.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _lockStore = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the <see cref="ExclusiveFileAccessor"/> class.
        /// </summary>
        private ExclusiveFileAccessor()
        {
        }

        /// <summary>
        /// 情報の消去
        /// </summary>
        internal void Clear()
        {
            // Lock objects already handed out stay valid for the threads holding them, but a later
            // call for the same path gets a new object, so calls made across a Clear are not
            // serialized against each other.
            _lockStore.Clear();
        }

        /// <summary>
        /// 存在チェックしてファイル削除
        /// </summary>
        /// <param name="path">The path.</param>
        /// <exception cref="IOException">指定されたパスがディレクトリです。
        /// またはネットワーク エラーが発生しました。または 1 つまたは複数のドライブ名をしています。</exception>
        /// <exception cref="UnauthorizedAccessException">アプリケーションに、指定されたファイルへの読み取り アクセスがありません。</exception>
        /// <exception cref="ArgumentException">パスは 0 バイトの長さの文字列です。またはパスに、行ノードに含まれる不正な文字、
        /// ファイル名が含まれているとき、または他の読み取れない文字が含まれています。 
        /// または、スキーマに、file:/ または \\で始まるファイル名空間 を除く名前が含まれています。</exception>
        /// <exception cref="PathTooLongException">パスの名前が最大長 248 文字を超えています。</exception>
        /// <exception cref="SecurityException">呼び出し元には、必要なアクセス許可がありません。</exception>
        /// <exception cref="DirectoryNotFoundException">指定されたディレクトリ内に、指定されたファイルが見つかりません。または、フォルダ C。\BadDirectory を指定した場合に通常はキャッチされるものです。</exception>
        /// <exception cref="NotSupportedException">
        /// パス形式が有効でありません。</exception>
        internal void ExistAndDelete(string path)
        {
            // The existence check and the delete run under one per-path lock, so another call
            // through this accessor cannot remove the file between the two steps.
            lock (this.GetLockKey(path))
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// ファイルのアクセス制御を取得
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>FileSecurity</returns>
        /// <exception cref="IOException">指定されたパスがディレクトリです。
        /// またはネットワーク エラーが発生しました。または 1 つまたは複数のドライブ名をしています。</exception>
        /// <exception cref="UnauthorizedAccessException">アプリケーションに、指定されたファイルへの読み取り アクセスがありません。</exception>
        /// <exception cref="ArgumentException">パスは 0 バイトの長さの文字列です。
        /// またはパスに、行ノードに含まれる不正な文字、ファイル名が含まれているとき、または他の読み取れない文字が含まれています。
        /// または、スキーマに、file:/ または \\で始まるファイル名空間 を除く名前が含まれています。</exception>
        /// <exception cref="PathTooLongException">パスの名前が最大長 248 文字を超えています。</exception>
        /// <exception cref="SecurityException">呼び出し元には、必要なアクセス許可がありません。</exception>
        /// <exception cref="DirectoryNotFoundException">指定されたディレクトリ内に、指定されたファイルが見つかりません。または、フォルダ C:\BadDirectory を指定した場合に通常はキャッチされるものです。</exception>
        /// <exception cref="NotSupportedException">ファイルのアクセス制御を設定することは、.NET Framework 2.0 ではパフォーマンスが低下します。</exception>
        /// <exception cref="ArgumentNullException">パスは null です。</exception>
        internal FileSecurity GetAccessControlIfExist(string path)
        {
            // Returns null when the file is absent, and callers must handle that; the lock makes
            // the check and the read one step for other users of this accessor.
            lock (this.GetLockKey(path))
            {
                if (File.Exists(path))
                {
                    return File.GetAccessControl(path);
                }
            }

            return null;
        }

        /// <summary>
        /// ファイルを移動します
        /// </summary>
        /// <param name="oldpath">The oldpath.</param>
        /// <param name="newpath">The newpath.</param>
        /// <exception cref="FileLoadException">パラメーター oldpath で指定されたファイルは、パラメーター newpath で指定されたファイルによってオーバーライドされます。
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        /// 上記の場合の発生条件は、次のいずれかです。 
        /// ・ ファイルが存在しているかどうかは不明ですが、ディレクトリ名が存在していることを確認して下さい。または、プログラムを実行しているコンピュータにユーザー名がありユーザーに特定の権限が付与されている UNC の場合
        /// ・ ファイルと同じ名前のフォルダが存在します。
        /// ・ プログラムでは、ディレクトリ外のファイルを移動しようとしていることがわかりません。
        /// </exception>
        /// <exception cref="ArgumentException">パスは 0 バイトの長さの文字列です。
        /// またはパスに、行ノードに含まれる不正な文字、ファイル名が含まれているとき、または他の読み取れない文字が含まれています。
        /// または、スキーマに、file:/ または \\で始まるファイル名空間 を除く名前が含まれています。</exception>
        /// <exception cref="PathTooLongException">パスの名前が最大長 248 文字を超えています。</exception>
        /// <exception cref="SecurityException">呼び出し元には、必要なアクセス許可がありません。</exception>
        /// <exception cref="DirectoryNotFoundException">指定されたディレクトリ内に、指定されたファイルが見つかりません。
        /// または、フォルダ C:\BadDirectory を指定した場合に通常はキャッチされるものです。</exception>
        /// <exception cref="IOException">
        /// ・パラメーター oldpath に指定したファイルが存在しません。
        /// ・パラメーター newpath とパラメーター oldpath に同じパスを指定しました。
        /// ・ネットワーク エラーが発生しました。
        /// ・1 つまたは複数のドライブ名を表している。</exception>
        /// <exception cref="NullReferenceException">パラメータ oldpath または newpath の null を指定しました</exception>
        /// <exception cref="NotSupportedException">パス形式が有効でありません。</exception>
        internal void MoveFile(string oldpath, string newpath)
        {
            // Only the source path is locked, so a concurrent write to newpath through this
            // accessor is not serialized against the move.
            lock (this.GetLockKey(oldpath))
            {
                File.Move(oldpath, newpath);
            }
        }

        /// <summary>
        /// ファイルの終端を読む込む
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>The read file</returns>
        /// <exception cref="OutOfMemoryException">メモリ不足。</exception>
        /// <exception cref="IOException">IO エラーが発生しました。</exception>
        /// <exception cref="DirectoryNotFoundException">パス上のディレクトリの名前が不正です。</exception>
        /// <exception cref="ObjectDisposedException">コンストラクターが現在 1 時に呼び出し中、
        /// 指定されたファイルは、既に開かれます。すべてのファイルを同時に開くことが允許されているわけではありません。</exception>
        /// <exception cref="ArgumentOutOfRangeException">パスが含まれている文字が、Unicode 指定されたコード ページの文字列として、文字コードに変換できません。</exception>
        /// <exception cref="ArgumentNullException">パスは null です。</exception>
        internal string ReadToEnd(string path)
        {
            lock (this.GetLockKey(path))
            {
                // The reader is disposed inside the lock, so the file handle is closed before
                // another locked call on the same path can start.
                using (var reader = File.OpenText(path))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// ファイルのアクセス制御を設定
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="security">The security.</param>
        /// <exception cref="IOException">指定されたパスがディレクトリ又は I/O のエラーが発生している</exception>
        /// <exception cref="ArgumentException">パスは 0 バイトの文字列
        /// またはパスに、行ノードに含まれる不正な文字、ファイル名が含まれているとき、または他の読み取れない文字が含まれています。
        /// また file:/ 、または \\で始まるファイル名空間を除く名前のスキーマが含まれています。</exception>
        /// <exception cref="PathTooLongException">パスの名前が最大長 248 文字を超えている</exception>
        /// <exception cref="UnauthorizedAccessException">アプリケーションに、指定されたファイルへの読み取り アクセスがありません</exception>
        /// <exception cref="SecurityException">呼び出し元には、必要なアクセス許可がありません。</exception>
        /// <exception cref="ArgumentException">パスは 0 バイトの長さの文字列です、パスに、行ノードに含まれる不正な文字、ファイル名が含まれる、その他読み取れない文字が含まれています、 
        /// 原案に、file:/ または \\で始まるファイル名空間 を除く名前が含まれています。
        /// </exception>        
        /// <exception cref="DirectoryNotFoundException">指定されたディレクトリ内に、指定されたファイルが見つかりません
        /// ,またはフォルダ C:\BadDirectory を指定した場合に通常はキャッチされるものです。</exception>
        /// <exception cref="NotSupportedException">パス形式が有効でありません。
        /// またはファイルのアクセス制御を設定することは、.NET Framework 2.0 ではパフォーマンスが低下します</exception>
        internal void SetAccessControllIfExist(string path, FileSecurity security)
        {
            // Does nothing when the file is missing, so a missing file gives no error.
            lock (this.GetLockKey(path))
            {
                if (File.Exists(path))
                {
                    File.SetAccessControl(path, security);
                }
            }
        }

        /// <summary>
        /// ファイルの書き込み
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="json">The json.</param>
        internal void WriteAllText(string path, string json)
        {
            // Overwrites an existing file or creates a new one, under the same per-path lock used
            // by the reads.
            lock (this.GetLockKey(path))
            {
                File.WriteAllText(path, json);
            }
        }

        /// <summary>
        /// ファイルのパス毎のキーを取得
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>ファイルパスに対応するキー</returns>
        private object GetLockKey(string path)
        {
            // Relative paths are normalized to full paths, so "a.txt" and ".\a.txt" map to one
            // lock; GetFullPath throws on null or invalid paths before any lock is taken.
            var fullpath = Path.GetFullPath(path);
            // GetOrAdd can run the factory more than once under contention, but only one object is
            // stored and returned for each key.
            return this._lockStore.GetOrAdd(fullpath, (k) => new object());
        }
    }
}
