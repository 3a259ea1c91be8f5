CREATE TABLE BStylefprice (store TEXT(20), Style TEXT(20), Fprice DOUBLE);
