/*
 * Refers to an image file by path and compares images by file content. Equality and hash codes use
 * the SHA-1 digest of the file, encoded as Base64. The digest and hash code are cached on first
 * use, so later changes to the file or to Path do not change them. Hashing opens the file, which
 * throws if the file is missing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Bellero.DomainLayer.Interface.Models.Resource;

namespace Bellero.DomainLayer.Models.Resource
{
	public class ImageObject : IImageObject
	{
		public ImageObject(string path) => Path = path;

		public string Path { get; set; }

		public void DeleteFile() => File.Delete(Path);

		public override bool Equals(object obj) => Equals(obj as IImageObject);

		public override int GetHashCode()
		{
			if (_hashCode == null)
				_hashCode = ComputeHash().GetHashCode();

			return _hashCode.Value;
		}

		/// <summary>
		/// Only other ImageObject instances can be equal. Two distinct objects match when their
		/// file digests are identical.
		/// </summary>
		protected bool Equals(IImageObject other)
		{
			var o = other as ImageObject;
			if (o == null)
				return false;

			return ReferenceEquals(this, o) || o.ComputeHash().Equals(ComputeHash(), StringComparison.Ordinal);
		}

		private string ComputeHash()
		{
			if (_hash != null) return _hash;

			using (var fs = File.OpenRead(Path))
			{
				using (var sha1 = new SHA1CryptoServiceProvider())
				{
					var hash = sha1.ComputeHash(fs);
					_hash = Convert.ToBase64String(hash);
				}
			}

			return _hash;
		}

		private string _hash;
		private int? _hashCode;
	}
}
