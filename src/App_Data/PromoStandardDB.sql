-- PostgreSQL stands in for the SQL Server database PromoStandardDB: its tables, and one function
-- for each stored procedure that the service calls. ./start.sh applies it on each start.
CREATE TABLE IF NOT EXISTS tbl_Customer (ID serial PRIMARY KEY, Email text NOT NULL, Password text NOT NULL);

CREATE TABLE IF NOT EXISTS tbl_zLogs (ID serial PRIMARY KEY, Web_Service text, Logs text, Parameters text, CustomerEmail text,
  IP_Source text, Date_Created timestamp);

CREATE TABLE IF NOT EXISTS tbl_Product (
  ProductId text PRIMARY KEY, ProductName text NOT NULL, Description text NOT NULL DEFAULT '',
  ProductKeyworkArray text NOT NULL DEFAULT '', ProductBrand text, Export boolean NOT NULL DEFAULT false,
  LastChangeDate timestamp, CreationDate timestamp, EndDate timestamp, EffectiveDate timestamp,
  IsCaution boolean NOT NULL DEFAULT false, CautionComment text NOT NULL DEFAULT '',
  IsCloseout boolean NOT NULL DEFAULT false, LineName text NOT NULL DEFAULT '');

CREATE TABLE IF NOT EXISTS tbl_ProductPart (
  ID serial PRIMARY KEY, ParentCode text NOT NULL REFERENCES tbl_Product ON DELETE CASCADE,
  ProductCode text NOT NULL UNIQUE, ProductDescription text, PrimaryMaterial text,
  IsRushService boolean NOT NULL DEFAULT false, EffectiveDate timestamp, EndDate timestamp,
  IsCloseout boolean NOT NULL DEFAULT false, IsCaution boolean NOT NULL DEFAULT false,
  CautionComment text NOT NULL DEFAULT '', IsOnDemand boolean NOT NULL DEFAULT false,
  IsHazMat boolean NOT NULL DEFAULT false, IsSellable boolean NOT NULL DEFAULT true, LastChangeDate timestamp,
  Weight text, Width text, Height text, Depth text);

CREATE TABLE IF NOT EXISTS tbl_ProductPartColor (ID serial PRIMARY KEY,
  ProductID integer NOT NULL REFERENCES tbl_ProductPart ON DELETE CASCADE, Name text, Title text, ColorCode text);

CREATE TABLE IF NOT EXISTS tbl_ProductCategory (ProductId text NOT NULL REFERENCES tbl_Product ON DELETE CASCADE,
  CategoryName text NOT NULL, SubCategoryName text NOT NULL DEFAULT '');

CREATE TABLE IF NOT EXISTS tbl_RelatedProduct (ProductId text NOT NULL REFERENCES tbl_Product ON DELETE CASCADE,
  RelatedProductId text NOT NULL, RelatedPartId text);

-- The product, when it has the part given ('' or NULL: any part).
CREATE OR REPLACE FUNCTION usp_GetProductData(ProductId text, PartId text) RETURNS SETOF tbl_Product AS $$
  SELECT * FROM tbl_Product p WHERE p.ProductId = $1 AND (coalesce($2, '') = ''
    OR EXISTS (SELECT 1 FROM tbl_ProductPart pp WHERE pp.ParentCode = p.ProductId AND pp.ProductCode = $2))
$$ LANGUAGE sql;

CREATE OR REPLACE FUNCTION usp_GetProductCategoryById(ProductId text) RETURNS SETOF tbl_ProductCategory AS $$
  SELECT * FROM tbl_ProductCategory WHERE ProductId = $1
$$ LANGUAGE sql;

CREATE OR REPLACE FUNCTION usp_GetProductPart(ProductId text) RETURNS SETOF tbl_ProductPart AS $$
  SELECT * FROM tbl_ProductPart WHERE ParentCode = $1 ORDER BY ID
$$ LANGUAGE sql;

CREATE OR REPLACE FUNCTION usp_GetProductPartColor(PartCode text) RETURNS SETOF tbl_ProductPartColor AS $$
  SELECT c.* FROM tbl_ProductPartColor c JOIN tbl_ProductPart p ON p.ID = c.ProductID WHERE p.ProductCode = $1 ORDER BY c.ID
$$ LANGUAGE sql;

-- A part whose dimensions are not recorded has no dimension row.
CREATE OR REPLACE FUNCTION usp_GetProductDimension(PartCode text) RETURNS SETOF tbl_ProductPart AS $$
  SELECT * FROM tbl_ProductPart WHERE ProductCode = $1 AND coalesce(Height, Width, Depth) IS NOT NULL
$$ LANGUAGE sql;

CREATE OR REPLACE FUNCTION usp_GetRelatedProduct(ProductId text) RETURNS TABLE (ProductId text, PartId text) AS $$
  SELECT RelatedProductId, RelatedPartId FROM tbl_RelatedProduct WHERE ProductId = $1
$$ LANGUAGE sql;

-- The parts changed at or after the time given as text.
CREATE OR REPLACE FUNCTION usp_GetModifiedItems(ChangeTimeStamp text) RETURNS SETOF tbl_ProductPart AS $$
  SELECT * FROM tbl_ProductPart WHERE LastChangeDate >= $1::timestamp ORDER BY ID
$$ LANGUAGE sql;

CREATE OR REPLACE FUNCTION usp_GetClosedOutItems() RETURNS SETOF tbl_ProductPart AS $$
  SELECT * FROM tbl_ProductPart WHERE IsCloseout ORDER BY ID
$$ LANGUAGE sql;

-- The parts whose IsSellable is the flag given, of the product and of the part given ('': any).
CREATE OR REPLACE FUNCTION usp_GetSellableItems(ProductId text, PartId text, IsSellable boolean)
RETURNS TABLE (ProductId integer, ProductCode text, DetailDescription text, isSellable boolean) AS $$
  SELECT ID, ProductCode, ParentCode, IsSellable FROM tbl_ProductPart
  WHERE IsSellable = $3 AND $1 IN ('', ParentCode) AND $2 IN ('', ProductCode) ORDER BY ID
$$ LANGUAGE sql;
